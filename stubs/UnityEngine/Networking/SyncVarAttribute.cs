// Stand-in for Unity's UnityEngine.Networking.SyncVarAttribute (marks a field the server shares with clients; hook names its change method).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
