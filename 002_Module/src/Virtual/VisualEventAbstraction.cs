/*
 * Bridges the page's event blocks to the robot. "attacked" starts listening for armor hits and
 * reports each hit to the page, while "dection" enables face or human detection. Stop removes the
 * hit listener and, when connected, turns detection back on for every type.
 */
using System;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Newtonsoft.Json;
using Module.LAB;

namespace Virtual
{
    public class VisualEventAbstraction : VirtualMessageAbstraction
    {
        public override void Stop(params object[] args)
        {
            // The listener is removed even if it was never added, for example when the robot was
            // offline when "attacked" arrived.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnTriggerUnderAttack, this);
            if (mControl.IsConnect())
            {
                mControl.SendDetectionEnable(BRIRERELDetectionType.ALL, null);
            }
        }

        public override void OnReceivedMessage(VirtualWebMessage msg)
        {
            string path = msg.Path;
            if (path != null)
            {
                if (path == "attacked")
                {
                    if (mControl.IsConnect()) {
                        mControl.AddListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnTriggerUnderAttack, this);
                    }
                }
                else if (path == "dection")
                {
                    // The type argument is parsed as an integer, and non-numeric text makes
                    // Int32.Parse throw. Values other than Face or Human map to the unknown
                    // detection type, and a command is sent only while connected.
                    VisualDectionHumanType type = (VisualDectionHumanType) Int32.Parse(msg.Args["type"]);
                    BRIRERELDetectionType detectionType = BRIRERELDetectionType.BRIRERELDetectionTypeUnknonw;
                    if (type == VisualDectionHumanType.Face)
                    {
                        detectionType = BRIRERELDetectionType.Face;
                    }
                    else if (type == VisualDectionHumanType.Human)
                    {
                        detectionType = BRIRERELDetectionType.Human;
                    }
                    else
                    {
                        detectionType = BRIRERELDetectionType.BRIRERELDetectionTypeUnknonw;
                    }
                    if (mControl.IsConnect())
                    {
                        mControl.SendDetectionEnable(detectionType, null);
                    }
                }
            }
        }

        /// <summary>
        /// args[0] is the hit armor unit's index; for example, index 2 calls
        /// continueCallback('attacked_2'). Hits are ignored while no web view is set.
        /// </summary>
        private void OnTriggerUnderAttack(params object[] args)
        {
            if (webView == null)
            {
                return;
            }
            int unitIndex = (int)args[0];
            Debuger.Log("log_ver1.0", "BRIRERELArmorUnderAttackParamValue web index: " + unitIndex);
            webView.EvaluateJS("continueCallback('attacked_" + unitIndex + "');");
        }
    }
}
