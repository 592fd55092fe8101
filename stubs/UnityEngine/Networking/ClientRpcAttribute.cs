// Stand-in for Unity's UnityEngine.Networking.ClientRpcAttribute (marks a method the server calls to run on every client).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
    }
}
