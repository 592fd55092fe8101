// Stand-in for Unity's UnityEngine.Networking.CommandAttribute (marks a method a client calls to run on the server).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
    }
}
