/*
 * Shows and edits a radio link's settings in a Unity UI panel, through the command service held by
 * the BRIRERELServiceManager singleton. Awake finds the child controls by path, subscribes to the
 * link keys and starts a coroutine that asks for a config refresh every second. Listener callbacks
 * feed UpdateUI and UpdateSlider, which read cached values and set toggles, visibility and the
 * slider; the user handlers send new values back with SetValueForKey. Slider position, MHz value
 * and channel number are converted by paired helpers whose formulas depend on the shared flags
 * mIsFreq2_4G and mIsBandwidth20M, so those flags must be correct before any conversion runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BRIREREL;
using BRIREREL.Foundations;

namespace Module.InnerTools.View
{
    public class ViewSDR : UITool
    {
        /// <summary>
        /// Added to the slider in Awake so the EventSystem delivers end-of-drag to it; only then is
        /// the channel sent, so dragging changes just the local text and the link receives the
        /// final channel once, as a long, with an empty callback.
        /// </summary>
        private class BRIRERELSliderEventHandler : MonoBehaviour, IEndDragHandler
        {
            /// <summary>
            /// Written by OnFreqPointChanged on each slider change; stays 0 until that first runs.
            /// </summary>
            public int FreqChannel
            {
                get;
                set;
            }
            public void OnEndDrag(PointerEventData eventData)
            {
                Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint, (long)FreqChannel, (BRIRERELResult result) => { });
            }
        }

        private InputField mCountryInput;
        private Text mFreqPointText;
        private Toggle mManualToggle;
        private Toggle mAutoToggle;
        private Toggle mFreq2_4Toggle;
        private Toggle mFreq5_8Toggle;
        private Toggle mFreqDualToggle;
        private Slider mSlider;
        private BRIRERELSliderEventHandler mSliderEventHandler;
        private Toggle mBandwidth20M;
        private Toggle mBandwidth10M;
        /// <summary>
        /// Cached by UpdateUI; UpdateSlider changes the band toggles only while this is MANUAL, and
        /// until UpdateUI succeeds it holds the enum's default value.
        /// </summary>
        private DJISDRChannelSelectionMode mSelMode;

        /// <summary>
        /// Picks the 20M or 10M formulas in the slider conversions; only the bandwidth listener
        /// changes it.
        /// </summary>
        private bool mIsBandwidth20M = true;
        /// <summary>
        /// Picks the 2.4G or 5.8G formulas; set by the band handlers and by UpdateSlider when it
        /// derives the band from a channel.
        /// </summary>
        private bool mIsFreq2_4G = true;

        /// <summary>
        /// Tool名
        /// </summary>
        public override string GetName()
        {
            return "SDR";
        }

        /// <summary>
        /// Removes every listener registered with this object as owner, so no callback touches
        /// controls of a destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }

        private void Awake()
        {
            // These paths must match the prefab hierarchy; if one is missing, Find returns null
            // and the GetComponent call throws.
            this.mCountryInput = this.transform.Find("Viewport/Content/CountryCode/InputField").GetComponent<InputField>();

            this.mSlider = this.transform.Find("Viewport/Content/FreqPoint/Slider").GetComponent<Slider>();
            this.mSliderEventHandler = this.mSlider.gameObject.AddComponent<BRIRERELSliderEventHandler>();
            this.mFreqPointText = this.transform.Find("Viewport/Content/FreqPoint/FreqPointText").GetComponent<Text>();
            // Matches slider value 0 under the default flags (2.4G, 20M): 2410.5 + 0.
            this.mFreqPointText.text = "2410.5 MHz";

            this.mManualToggle = transform.Find("Viewport/Content/SelectionMode/Toggle1").GetComponent<Toggle>();
            this.mAutoToggle = transform.Find("Viewport/Content/SelectionMode/Toggle2").GetComponent<Toggle>();

            this.mFreq2_4Toggle = transform.Find("Viewport/Content/FreqBand/Toggle1").GetComponent<Toggle>();
            this.mFreq5_8Toggle = transform.Find("Viewport/Content/FreqBand/Toggle2").GetComponent<Toggle>();
            this.mFreqDualToggle = transform.Find("Viewport/Content/FreqBand/Toggle3").GetComponent<Toggle>();

            this.mBandwidth20M = transform.Find("Viewport/Content/Bandwidth/Toggle1").GetComponent<Toggle>();
            this.mBandwidth10M = transform.Find("Viewport/Content/Bandwidth/Toggle2").GetComponent<Toggle>();

            //ui update  listen
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJISDRLinkBandwidth, this, delegate (BRIRERELResult result)
            {
                // A bandwidth value of 0 means 20M and any other value means 10M; only the toggles
                // and the flag change here, and the slider is repositioned on the next frequency
                // point callback or UpdateUI.
                if (result.Succeeded)
                {
                    if (result.Value.IntValue == 0)
                    {
                        Debuger.Log("log_ver1.0", "SDR: Bandwidth20M");

                        mBandwidth20M.isOn = true;
                        mBandwidth10M.isOn = false;
                        mIsBandwidth20M = true;
                    }
                    else
                    {
                        Debuger.Log("log_ver1.0", "SDR: Bandwidth10M");

                        mBandwidth20M.isOn = false;
                        mBandwidth10M.isOn = true;
                        mIsBandwidth20M = false;
                    }
                }
            }, true);

            // Dual support and selection mode both redraw through UpdateUI, which needs both
            // cached values to be available.
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJISDRLinkIsDualFreqSupported, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    this.UpdateUI();
                }
            }, true);
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJISDRLinkChannelSelectionMode, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    this.UpdateUI();
                }
            }, true);
            // Passing true lets the band toggles follow the reported channel while in manual mode.
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    this.UpdateSlider(result, true);
                }
            }, true);

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJISDRLinkSNR, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    // SNR data is only logged; the value is cast with as, so a different value
                    // type would give null here.
                    DJISDRSNRParamValue snrParamValue = result.Value as DJISDRSNRParamValue;
                    Debuger.Log("log_ver1.0", "SDR: SNR Updates " + snrParamValue.value.Count);
                }
            }, true);

            // Started after all listeners are registered; Unity stops the coroutine when this
            // object is destroyed or deactivated.
            StartCoroutine(UpdateConfigs());
        }

        /// <summary>
        /// Requests a refresh of the link configs once per second with no callback; updated values
        /// arrive through the listeners registered in Awake.
        /// </summary>
        private IEnumerator UpdateConfigs()
        {
            while (true)
            {
                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.DJISDRLinkUpdateConfigs, null);

                Debug.Log("SDR: UpdateConfigs");

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Reads the selection mode and dual support from cached values and returns without
        /// touching the UI if either is unavailable. Auto mode shows one band toggle (dual if
        /// supported, else 2.4G), disables the band toggles and slider, and hides bandwidth. Manual
        /// mode shows 2.4G and, if supported, 5.8G, re-enables the controls and resyncs the slider
        /// from the current frequency point.
        /// </summary>
        private void UpdateUI()
        {
            BRIRERELResult selModeResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkChannelSelectionMode);
            if (!selModeResult.Succeeded)
            {
                return;
            }

            BRIRERELResult avgResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkIsDualFreqSupported);
            if (!avgResult.Succeeded)
            {
                return;
            }

            this.mSelMode = (DJISDRChannelSelectionMode)selModeResult.Value.IntValue;
            if (this.mSelMode == DJISDRChannelSelectionMode.AUTO)
            {
                this.mAutoToggle.isOn = true;
                this.mManualToggle.isOn = false;

                Debuger.Log("log_ver1.0", "SDR: SelectionModeAuto");

                if (avgResult.Value.BoolValue)
                {
                    this.mFreq2_4Toggle.gameObject.SetActive(false);
                    this.mFreq5_8Toggle.gameObject.SetActive(false);
                    this.mFreqDualToggle.gameObject.SetActive(true);
                    this.mFreq2_4Toggle.isOn = false;
                    this.mFreq5_8Toggle.isOn = false;
                    this.mFreqDualToggle.isOn = true;
                }
                else
                {
                    this.mFreq2_4Toggle.gameObject.SetActive(true);
                    this.mFreq5_8Toggle.gameObject.SetActive(false);
                    this.mFreqDualToggle.gameObject.SetActive(false);
                    this.mFreq2_4Toggle.isOn = true;
                    this.mFreq5_8Toggle.isOn = false;
                    this.mFreqDualToggle.isOn = false;
                }

                // Disabling the Toggle components keeps the shown state but stops the user from
                // changing it while the link picks channels itself.
                this.mFreq2_4Toggle.enabled = false;
                this.mFreq5_8Toggle.enabled = false;
                this.mFreqDualToggle.enabled = false;

                this.mBandwidth20M.gameObject.SetActive(false);
                this.mBandwidth10M.gameObject.SetActive(false);

                this.mSlider.enabled = false;
            }
            else
            {
                this.mAutoToggle.isOn = false;
                this.mManualToggle.isOn = true;

                Debuger.Log("log_ver1.0", "SDR: SelectionModeManual");

                if (avgResult.Value.BoolValue)
                {
                    this.mFreq2_4Toggle.gameObject.SetActive(true);
                    this.mFreq5_8Toggle.gameObject.SetActive(true);
                    this.mFreqDualToggle.gameObject.SetActive(false);
                }
                else
                {
                    this.mFreq2_4Toggle.gameObject.SetActive(true);
                    this.mFreq5_8Toggle.gameObject.SetActive(false);
                    this.mFreqDualToggle.gameObject.SetActive(false);
                }

                this.mBandwidth20M.gameObject.SetActive(true);
                this.mBandwidth10M.gameObject.SetActive(true);

                this.mFreq2_4Toggle.enabled = true;
                this.mFreq5_8Toggle.enabled = true;
                this.mFreqDualToggle.enabled = true;

                this.mSlider.enabled = true;

                BRIRERELResult freqChannelResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint);
                if (freqChannelResult.Succeeded)
                {
                    UpdateSlider(freqChannelResult, true);
                }
            }
        }

        /// <summary>
        /// The band, and mIsFreq2_4G with it, is set before converting so the slider formula
        /// matches the channel. Example: channel 2600 falls in 2284..2663, so 5.8G; the point is
        /// 5470.5 + 316 = 5786.5 MHz, and at 20M the slider is (5786.5 - 5735.5) / 104 ≈ 0.49.
        /// </summary>
        private void UpdateSlider(BRIRERELResult result, bool isUpdateFreqBand = false)
        {
            int freqChannel = result.Value.IntValue;

            if (isUpdateFreqBand && this.mSelMode == DJISDRChannelSelectionMode.MANUAL)
            {
                DJISDRFreqBand freqBand = GetFreqBandFromFreqChannel(freqChannel);
                if (freqBand == DJISDRFreqBand.FB_2_4G)
                {
                    this.mFreq2_4Toggle.isOn = true;
                    this.mFreq5_8Toggle.isOn = false;
                    this.mFreqDualToggle.isOn = false;

                    mIsFreq2_4G = true;

                    Debuger.Log("log_ver1.0", "SDR: 2.4G");
                }
                else if (freqBand == DJISDRFreqBand.FB_5_8G)
                {
                    this.mFreq2_4Toggle.isOn = false;
                    this.mFreq5_8Toggle.isOn = true;
                    this.mFreqDualToggle.isOn = false;

                    mIsFreq2_4G = false;

                    Debuger.Log("log_ver1.0", "SDR: 5.8G");
                }
                else
                {
                    this.mFreq2_4Toggle.isOn = false;
                    this.mFreq5_8Toggle.isOn = false;
                    this.mFreqDualToggle.isOn = true;

                    mIsFreq2_4G = false;

                    Debuger.Log("log_ver1.0", "SDR: Dual");
                }
            }

            // An unknown channel converts to 0 and the text shows "0.0 MHz".
            float freqPoint = ChannelToFreqPoint(freqChannel);

            this.mSlider.value = FreqPointToSliderValue(freqPoint);

            this.mFreqPointText.text = freqPoint.ToString("F1") + " MHz";
        }

        /// <summary>
        /// True (the auto toggle on) requests AUTO, otherwise MANUAL; the UI itself changes only
        /// when the selection mode listener fires.
        /// </summary>
        public void OnSelectionModeChanged(bool isOn)
        {
            DJISDRChannelSelectionMode mode = DJISDRChannelSelectionMode.MANUAL;
            if (isOn)
            {
                mode = DJISDRChannelSelectionMode.AUTO;
            }
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.DJISDRLinkChannelSelectionMode, (int)mode, delegate (BRIRERELResult obj)
            {
            });
        }

        /// <summary>
        /// The flag is set first so the conversions use 2.4G formulas. The isOn argument is not
        /// read, so this also runs when the toggle turns off. A current channel already in 2.4G is
        /// shown without touching the toggles; otherwise the slider goes to the start of the band.
        /// </summary>
        public void OnFreqBand2_4Changed(bool isOn)
        {
            mIsFreq2_4G = true;

            BRIRERELResult freqChannelResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint);
            if (freqChannelResult.Succeeded)
            {
                if (GetFreqBandFromFreqChannel(freqChannelResult.Value.IntValue) == DJISDRFreqBand.FB_2_4G)
                {
                    UpdateSlider(freqChannelResult, false);
                }
                else
                {
                    ResetSliderValue();
                }
            }
            else
            {
                ResetSliderValue();
            }
        }

        /// <summary>
        /// Same as the 2.4G handler but with 5.8G formulas, keeping the current point only if its
        /// channel is in a 5.8G range.
        /// </summary>
        public void OnFreqBand5_8Changed(bool isOn)
        {
            mIsFreq2_4G = false;

            BRIRERELResult freqChannelResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint);
            if (freqChannelResult.Succeeded)
            {
                if (GetFreqBandFromFreqChannel(freqChannelResult.Value.IntValue) == DJISDRFreqBand.FB_5_8G)
                {
                    UpdateSlider(freqChannelResult, false);
                }
                else
                {
                    ResetSliderValue();
                }
            }
            else
            {
                ResetSliderValue();
            }
        }

        /// <summary>
        /// Dual is handled with the 5.8G formulas: the flag is cleared and the current point is
        /// kept only if its channel is in a 5.8G range.
        /// </summary>
        public void OnFreqBandDualChanged(bool isOn)
        {
            mIsFreq2_4G = false;

            BRIRERELResult freqChannelResult = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint);
            if (freqChannelResult.Succeeded)
            {
                if (GetFreqBandFromFreqChannel(freqChannelResult.Value.IntValue) == DJISDRFreqBand.FB_5_8G)
                {
                    UpdateSlider(freqChannelResult, false);
                }
                else
                {
                    ResetSliderValue();
                }
            }
            else
            {
                ResetSliderValue();
            }
        }

        /// <summary>
        /// Unity's Slider raises its change event only when the value actually changes, so when it
        /// is already 0 the handler is called directly, keeping the text and the pending channel in
        /// step with the new band.
        /// </summary>
        private void ResetSliderValue()
        {
            if (this.mSlider.value != 0)
            {
                this.mSlider.value = 0;
            }
            else
            {
                OnFreqPointChanged(0.0f);
            }
        }

        /// <summary>
        /// Example at 2.4G/20M with value 0.5: (int)(31 + 0.5) = 31 gives 2441.5 MHz, and
        /// (int)(2441.5 - 2400.5 + 1001) gives channel 1042, stored for the end-of-drag send.
        /// </summary>
        public void OnFreqPointChanged(float value)
        {
            float freqPoint = SliderValueToFreqPoint(value);

            this.mFreqPointText.text = freqPoint.ToString("F1") + " MHz";

            int freqChannel = FreqPointToFreqChannel(freqPoint);
            mSliderEventHandler.FreqChannel = freqChannel;
        }

        /// <summary>
        /// Scales the value by the band width in MHz, rounds to a whole MHz by adding 0.5 and
        /// truncating, then adds the base, so results always end in .5. Values 0..1 span
        /// 2410.5–2472.5 (2.4G/20M), 2405.5–2477.5 (2.4G/10M), 5735.5–5839.5 (5.8G/20M) and
        /// 5730.5–5844.5 (5.8G/10M).
        /// </summary>
        public float SliderValueToFreqPoint(float value)
        {
            float freqPoint;

            if (mIsFreq2_4G)
            {
                if (this.mIsBandwidth20M)
                {
                    freqPoint = (2410.5f + (int)((62 * value) + 0.5f));
                }
                else
                {
                    freqPoint = (2405.5f + (int)((72 * value) + 0.5f));
                }
            }
            else
            {
                if (this.mIsBandwidth20M)
                {
                    freqPoint = (5735.5f + (int)((104 * value) + 0.5f));
                }
                else
                {
                    freqPoint = (5730.5f + (int)((114 * value) + 0.5f));
                }
            }

            return freqPoint;
        }

        /// <summary>
        /// Inverse of SliderValueToFreqPoint with the same bases and spans but no rounding; for
        /// 2441.5 at 2.4G/20M it gives 31/62 = 0.5.
        /// </summary>
        public float FreqPointToSliderValue(float freqPoint)
        {
            float value;

            if (mIsFreq2_4G)
            {
                if (mIsBandwidth20M)
                {
                    value = (freqPoint - 2410.5f) / 62;
                }
                else
                {
                    value = (freqPoint - 2405.5f) / 72;
                }
            }
            else
            {
                if (mIsBandwidth20M)
                {
                    value = (freqPoint - 5735.5f)/104;
                }
                else
                {
                    value = (freqPoint - 5730.5f)/114;
                }
            }

            return value;
        }

        /// <summary>
        /// One channel per MHz in each range; a point outside the first two ranges always uses the
        /// third formula. Example: 5735.5 gives (int)(265 + 2284) = 2549. Points ending in .5 make
        /// each difference whole, so the truncation loses nothing.
        /// </summary>
        public int FreqPointToFreqChannel(float value)
        {
            int freqChannel = 0;

            if (value >= 2400.5f && value <= 2599.5f)
            {
                freqChannel = (int)(value - (float)2400.5 + 1001);
            }
            else if (value >= 5150.5f && value <= 5349.5f)
            {
                freqChannel = (int)(value - (float)5150.5f + 2084);
            }
            else
            {
                freqChannel = (int)(value - (float)5470.5f + 2284);
            }

            return freqChannel;
        }

        /// <summary>
        /// Inverse of FreqPointToFreqChannel, with the 2.4G channel range 901..1200 covering
        /// 2300.5–2599.5 MHz; any other channel returns 0. Example: 1042 gives 2400.5 + 41 =
        /// 2441.5.
        /// </summary>
        private float ChannelToFreqPoint(int ch)
        {
            if (ch >= 901 && ch <= 1200)
            {
                return 2400.5f + (ch - 1001);
            }
            else if (ch >= 2084 && ch <= 2283)
            {
                return 5150.5f + (ch - 2084);
            }
            else if (ch >= 2284 && ch <= 2663)
            {
                return 5470.5f + (ch - 2284);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the same channel ranges as ChannelToFreqPoint; any channel outside them is BOTH,
        /// which UpdateSlider shows as the dual toggle and the band handlers treat as a mismatch
        /// and reset.
        /// </summary>
        private DJISDRFreqBand GetFreqBandFromFreqChannel(int freqChannel)
        {
            if (freqChannel >= 901 && freqChannel <= 1200)	// 2.4G
            {
                return DJISDRFreqBand.FB_2_4G;
            }
            else if (freqChannel >= 2084 && freqChannel <= 2283)	// 5.8G
            {
                return DJISDRFreqBand.FB_5_8G;
            }
            else if (freqChannel >= 2284 && freqChannel <= 2663) // 5.8G
            {
                return DJISDRFreqBand.FB_5_8G;
            }
            else
            {
                return DJISDRFreqBand.BOTH;
            }
        }

        /// <summary>
        /// True requests 20M and false 10M; mIsBandwidth20M changes only when the bandwidth
        /// listener reports the new value.
        /// </summary>
        public void OnBandwidthChanged(bool isOn)
        {
            DJISDRBandwidth bandwidth = DJISDRBandwidth._20M;
            if (!isOn)
            {
                bandwidth = DJISDRBandwidth._10M;
            }
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.DJISDRLinkBandwidth, (int)bandwidth, delegate (BRIRERELResult obj)
            {
            });
        }

        /// <summary>
        /// Empty input sends nothing; any other text is sent as typed, always with isSupport5G set
        /// to true, and the result is ignored.
        /// </summary>
        public void OnCountryCodeButtonClikced()
        {
            string countryCode = this.mCountryInput.text;
            if (string.IsNullOrEmpty(countryCode))
            {
                return;
            }

            BRIRERELCountryCodeParamValue value = new BRIRERELCountryCodeParamValue();
            value.countryCode = countryCode;
            value.isSupport5G = true;

            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELAirLinkCountryCode, value, delegate (BRIRERELResult obj)
            {
            });
        }
    }
}
