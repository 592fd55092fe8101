// Stand-in for Unity's UnityEngine.Networking.NetworkCRC (the table of networked script types that server and client compare).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> sScripts = new Dictionary<string, int>();

        // With host and client in one program both sides share this table, so the comparison always agrees.
        public static void RegisterBehaviour(string name, int channel)
        {
            sScripts[name] = channel;
        }
    }
}
