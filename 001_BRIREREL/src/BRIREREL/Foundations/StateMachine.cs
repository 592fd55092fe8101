using System;
using System.Collections.Generic;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// States keyed by the owner's enum values. One current state, plus any number of global
    /// states that run beside it until removed.
    /// </summary>
    public class StateMachine<T>
    {
        private readonly T mOwner;
        private readonly Dictionary<Enum, State<T>> mStates = new Dictionary<Enum, State<T>>();
        private readonly List<State<T>> mGlobalStates = new List<State<T>>();
        private State<T> mCurrentState;
        private Enum mCurrentStateKey;

        public StateMachine(T owner)
        {
            mOwner = owner;
        }

        public void Add(Enum key, State<T> state)
        {
            mStates[key] = state;
        }

        public State<T> Get(Enum key)
        {
            State<T> state;
            mStates.TryGetValue(key, out state);
            return state;
        }

        /// <summary>
        /// Makes the state current and enters it, without leaving the one before.
        /// </summary>
        public void SetCurrentState(Enum key)
        {
            mCurrentStateKey = key;
            mCurrentState = Get(key);
            mCurrentState.Enter(mOwner);
        }

        /// <summary>
        /// Leaves the current state, then enters the new one; asking for the current state
        /// leaves and enters it again.
        /// </summary>
        public void ChangeState(Enum key)
        {
            State<T> next = Get(key);
            if (mCurrentState != null)
            {
                mCurrentState.Exit(mOwner);
            }
            mCurrentStateKey = key;
            mCurrentState = next;
            mCurrentState.Enter(mOwner);
        }

        public Enum CurrentStateKey()
        {
            return mCurrentStateKey;
        }

        public void SetGlobalState(Enum key)
        {
            State<T> state = Get(key);
            if (mGlobalStates.Contains(state))
            {
                return;
            }
            mGlobalStates.Add(state);
            state.Enter(mOwner);
        }

        public void RemoveGlobalState(State<T> state)
        {
            if (mGlobalStates.Remove(state))
            {
                state.Exit(mOwner);
            }
        }

        public bool IsGlobalStateActive(Enum key)
        {
            return mGlobalStates.Contains(Get(key));
        }

        /// <summary>
        /// Runs the global states, then the current state.
        /// </summary>
        public void Update()
        {
            for (int index = 0; index < mGlobalStates.Count; index++)
            {
                mGlobalStates[index].Execute(mOwner);
            }
            if (mCurrentState != null)
            {
                mCurrentState.Execute(mOwner);
            }
        }

        /// <summary>
        /// Leaves the global states and the current state; the machine then runs nothing until a
        /// state is set again.
        /// </summary>
        public void End()
        {
            for (int index = mGlobalStates.Count - 1; index >= 0; index--)
            {
                State<T> state = mGlobalStates[index];
                mGlobalStates.RemoveAt(index);
                state.Exit(mOwner);
            }
            if (mCurrentState != null)
            {
                State<T> state = mCurrentState;
                mCurrentState = null;
                state.Exit(mOwner);
            }
        }
    }
}
