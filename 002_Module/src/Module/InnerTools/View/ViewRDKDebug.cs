/*
 * Toggles a debug log switch from a single button. Each click flips a static flag, updates the
 * button label, and sends a log-enable event through the Unity bridge with 1 or 0 as its value.
 */
using BRIREREL.Robot.Service;
using BRIREREL.Robot.Service.Internal;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewRDKDebug : UITool
    {
        /// <summary>
        /// Static, so the flag is shared by all instances and is restored into the button label
        /// whenever a new panel runs Awake.
        /// </summary>
        static bool mSWDebugEnabled = false;
        Text mEnableButtonText = null;

        public override string GetName() { return "RDK Debug"; }

        private void Awake()
        {
            mEnableButtonText = transform.Find("Viewport/Content/SWLinkDebugSwitchNode/Button/Text").GetComponent<Text>();
            // The label names the action the next click will take: "OFF" while enabled and "ON"
            // while disabled.
            mEnableButtonText.text = mSWDebugEnabled ? "OFF" : "ON";
        }

        public void OnSWDebugEnableButtonClicked()
        {
            mSWDebugEnabled = !mSWDebugEnabled;
            mEnableButtonText.text = mSWDebugEnabled ? "OFF" : "ON";

            // Enabled maps to 1 and disabled to 0; this number is sent as the event's value
            // argument.
            UInt64 index = (UInt64)(mSWDebugEnabled ? 1 : 0);
            BRIRERELUnityEvent uEvent = new BRIRERELUnityEvent(BRIRERELUnityEventType.SWLinkLogEnableEvent, (UInt32)DJISWLinkModuleType.SDK_MODULE_UNITY);
            BRIRERELUnityBridge.Instance().SendEvent(uEvent, index, 0);
        }
    }
}
