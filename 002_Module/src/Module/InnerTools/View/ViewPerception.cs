/*
 * Drives a perception marker setting through two toggles and a local overlay. On Start it reads
 * the marker-enable key from the device and turns on the matching toggle. OnSwitchChange writes a
 * new value to the same key and then creates or destroys a ViewDrawMark overlay under the
 * EffectScreen singleton. The last value applied is kept in currentIsOn so that repeated values
 * are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Base.TOOL;
using UI;
using BRIREREL;
using BRIREREL.Foundations;
using UI;

namespace Module.InnerTools.View
{
    public class ViewPerception: UITool
    {
        public Toggle onToggle;
        public Toggle offToggle;

        /// <summary>
        /// Starts at 0, so a first OnSwitchChange(0) returns early; it is updated only by
        /// OnSwitchChange, not by the initial read in GetCurrentMarkState.
        /// </summary>
        private int currentIsOn = 0;

        public override string GetName() { return "感知"; }
        // Start is called before the first frame update
        void Start()
        {
            GetCurrentMarkState();
        }
        
        #region MARK

        void GetCurrentMarkState()
        {
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIREREL.BRIRERELKeys.BRIRERELPerceptionMarkerEnable, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    // Only the value 0x01 selects onToggle; zero or any other integer turns
                    // offToggle on, and a failed read changes neither toggle.
                    if(result.Value.IntValue == 0x01)
                    {
                        onToggle.isOn = true;
                    }
                    else
                    {
                        offToggle.isOn = true;
                    }
                }
            });
        }

        void OnSwitchMark(int value)
        {
            Debuger.Log("OnSwitchMark value: " + value);
            // A value of 0x01 means create the overlay; every other value takes the removal path
            // below.
            if (value == 0x01)
            {
                // The overlay is parented under EffectScreen, so without that screen nothing is
                // created and only a log line is written.
                if (U3DSingleton<EffectScreen>.Instance == null)
                {
                    Debuger.Log("FPV not exist!");
                    return;
                }
                
                // This guard keeps the overlay to at most one instance, so a repeated enable does
                // not stack copies.
                if (U3DSingleton<ViewDrawMark>.Instance != null)
                {
                    Debuger.Log("DrawMark exist!");
                    return;
                }
        
                // Loads the "ViewDrawMark" resource by name and instantiates it as a child of the
                // EffectScreen transform.
                GameObject.Instantiate(Resources.Load("ViewDrawMark"), U3DSingleton<EffectScreen>.Instance.transform);
            }
            else
            {
                if (U3DSingleton<ViewDrawMark>.Instance == null)
                {
                    Debuger.Log("DrawMark not exist!");
                    return;
                }
        
                GameObject.Destroy( U3DSingleton<ViewDrawMark>.Instance.gameObject);
            }
        }

        public void OnSwitchChange(int isOn)
        {
            // The device is written only when the requested value differs from the last one
            // applied here.
            if (currentIsOn == isOn)
                return;

            currentIsOn = isOn;
            
            // The value is widened to long for the key, and the callback is null, so the result is
            // not checked; the overlay is switched on the next line whether or not the write
            // succeeded.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIREREL.BRIRERELKeys.BRIRERELPerceptionMarkerEnable, (long)isOn, null);

            OnSwitchMark(isOn);
        }
        #endregion
    }
}
