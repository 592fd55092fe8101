// Stand-in for Unity's UnityEngine.Networking.NetworkInstanceId (the number a spawned networked object is known by).
using System;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId
    {
        private readonly uint mValue;

        public NetworkInstanceId(uint value)
        {
            mValue = value;
        }

        public uint Value
        {
            get { return mValue; }
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId && ((NetworkInstanceId)obj).mValue == mValue;
        }

        public override int GetHashCode()
        {
            return (int)mValue;
        }

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.mValue == c2.mValue;
        }

        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.mValue != c2.mValue;
        }

        public override string ToString()
        {
            return mValue.ToString();
        }
    }
}
