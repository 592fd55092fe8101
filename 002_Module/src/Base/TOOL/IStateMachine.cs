using System;
using System.Collections.Generic;
using System.Reflection;

namespace Base.TOOL
{
    /// <summary>
    /// State machine whose states are the owner's nested classes named "State" + key name (key
    /// Standy is class StateStandy), made on first use with Root set to the owner. It starts in
    /// the key's first value.
    /// </summary>
    public class IStateMachine<TOwner, TKey> where TKey : struct, Enum
    {
        private readonly TOwner mOwner;
        private readonly Dictionary<TKey, IState<TOwner>> mStates = new Dictionary<TKey, IState<TOwner>>();
        private IState<TOwner> mCurrentState;
        private TKey mCurrentStateKey;

        public IStateMachine(TOwner owner)
        {
            mOwner = owner;
            mCurrentStateKey = default(TKey);
            mCurrentState = GetState(mCurrentStateKey);
            mCurrentState.Enter();
        }

        public void ChangeState(TKey key)
        {
            IState<TOwner> next = GetState(key);
            mCurrentState.Exit();
            mCurrentStateKey = key;
            mCurrentState = next;
            mCurrentState.Enter();
        }

        public TKey CurrentStateKey()
        {
            return mCurrentStateKey;
        }

        public void Update()
        {
            mCurrentState.Execute();
        }

        private IState<TOwner> GetState(TKey key)
        {
            IState<TOwner> state;
            if (!mStates.TryGetValue(key, out state))
            {
                Type stateType = typeof(TOwner).GetNestedType("State" + key, BindingFlags.Public | BindingFlags.NonPublic);
                state = (IState<TOwner>)Activator.CreateInstance(stateType, true);
                state.Root = mOwner;
                mStates.Add(key, state);
            }
            return state;
        }
    }
}
