/*
 * Receives judge messages and stop requests but acts on neither, since both overrides are empty.
 */
using COMMON;

using Module.LAB;
using UnityEngine;

namespace Virtual
{
    public class VisualJudgeAbstraction : VirtualMessageAbstraction
    {
        public override void Stop(params object[] args)
        {
        }

        public override void OnReceivedMessage(VirtualWebMessage msg)
        {
        }
    }
}
