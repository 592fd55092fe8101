/*
 * Raises screen brightness to a fixed 80 through the native controller while this component is
 * enabled, and restores the previous value when it is disabled. The previous value is re-read on
 * every enable, so enable and disable must alternate.
 */
using UnityEngine;
using BRIREREL.Foundations;
using BRIREREL;

namespace Module.RMConnection.View
{
    public class ScreenBrightnessControl : MonoBehaviour 
    {
        int BrightnessWanted = 80;
        int old_brightness;

        void OnEnable () 
        {
            // Read before changing anything, so OnDisable can put back the user's own level.
            old_brightness = BRIRERELControllerManager.Instance().GetNativeController().GetBrightness();
            BRIRERELControllerManager.Instance().GetNativeController().SetBrightness(BrightnessWanted);
            Debuger.Log("log_ver1.0", "ScreenBrightnessControl: old_brightness:" + old_brightness);
        }

        void OnDisable()
        {
            BRIRERELControllerManager.Instance().GetNativeController().SetBrightness(old_brightness);
            Debuger.Log("log_ver1.0", "ScreenBrightnessControl: reset:" + old_brightness);
        }
    }
}
