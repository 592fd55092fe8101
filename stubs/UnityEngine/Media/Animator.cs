// Stand-in for Unity's UnityEngine.Animator (plays states of an animator controller; it keeps the state asked for on each layer and the parameters set, nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, string> mStates = new Dictionary<int, string>();
        private readonly Dictionary<string, int> mIntegers = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        // Layer -1 means the base layer, as in Unity.
        public void Play(string stateName, int layer)
        {
            mStates[layer < 0 ? 0 : layer] = stateName;
        }

        public void SetInteger(string name, int value)
        {
            mIntegers[name] = value;
        }
    }
}
