using System;
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// Takes in the program files (.dsp) the system opened the app with: on this desktop they come as
    /// command-line arguments. Each one is added to the lab's projects (which take the path URL-escaped, as
    /// phones hand it over) and announced with GetDspPath.
    /// </summary>
    public class BRIRERELDspReceiveController : MonoBehaviour
    {
        private void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].EndsWith(".dsp", StringComparison.OrdinalIgnoreCase))
                {
                    BRIRERELScratchProject project = global::COMMON.BRIRERELLabManager.Instance.OnReceivedDspFile(Uri.EscapeDataString(args[i]));
                    if (project != null)
                    {
                        global::COMMON.EventMachine.SendEvent(DspReceiverEvent.GetDspPath, project);
                    }
                }
            }
        }
    }
}
