/*
 * Runs a link-debug panel that shows the video transfer rate and WiFi debug text and appends
 * system debug log lines. While polling is switched on, it queries three link-acknowledgement keys
 * once a second and appends each reply to its own list. It also mirrors and sets a return-enabled
 * flag and sends armor ID reset and gimbal addressing actions, reporting results through Debuger
 * logs or prompts. Awake finds the widgets, subscribes and clears the polling flags, Start
 * launches the polling coroutine, and OnDestroy removes the video handler and all key listeners
 * owned by this component.
 */
namespace Module.InnerTools.View
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using COMMON;
	using BRIREREL;
	using BRIREREL.Foundations;
	using Base.TOOL;

	public class ViewChip1860 : UITool
	{
        private Text bitRateTexture;
        private Text wifiRateTeture;

        private uint mListenID;

        /// <summary>
        /// Polling switches read by the coroutine on each pass. They start false, so nothing is
        /// polled until activeTesting turns one on.
        /// </summary>
        private bool testing1860;
        private bool testingGimbal;
        private bool testingMC;

        private Toggle mReturnEnableToggle; 

		public override string GetName()
		{
			return "1860";
		}

		private void Awake()
		{
            FindComponent();
            // StartListen runs after FindComponent because its callbacks write to the found Text
            // and Toggle.
            StartListen();
            testing1860 = false;
            testingGimbal = false;
            testingMC = false;
		}

		private void OnDestroy()
		{
            StopListen();
		}

        private void Start()
        {
            // The coroutine stops when this component's GameObject is destroyed or deactivated, as
            // any Unity coroutine does.
            StartCoroutine(GetChassisCarMotorData());
        }

        /// <summary>
        /// Loops forever with one pass per second. Each enabled flag issues a request whose
        /// callback appends the reply string only on success, so a failed request adds nothing.
        /// </summary>
        private IEnumerator GetChassisCarMotorData()
        {
            while (true)
            {
                if (testing1860)
                {
                    BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGet1860LinkAck, result => {
                        if (result.Succeeded)
                        {
                            onUpdate1860Rece(result.Value.StringValue);
                        }
                    });
                }
                if (testingGimbal)
                {
                    BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELGimbalGetLinkAck, result => {
                        if (result.Succeeded)
                        {
                            onUpdateGimbalRece(result.Value.StringValue);
                        }
                    });
                }
                if (testingMC)
                {
                    BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELMainControllerGetLinkAck, result => {
                        if (result.Succeeded)
                        {
                            onUpdateMCRece(result.Value.StringValue);
                        }
                    });
                }
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Index 0 enables 1860 polling, 1 the main controller and 2 the gimbal; this differs from
        /// the order the coroutine polls them in. Other indices do nothing, and repeated calls
        /// change nothing further.
        /// </summary>
        public void activeTesting(int index)
        {
            if (index == 0){
                testing1860 = true;
            } else if (index == 1)
            {
                testingMC = true;
            } else if (index == 2)
            {
                testingGimbal = true;
            }
        }

        /// <summary>
        /// Uses the same index mapping as activeTesting.
        /// </summary>
        public void cancelTesting(int index)
        {
            if (index == 0)
            {
                testing1860 = false;
            }
            else if (index == 1)
            {
                testingMC = false;
            }
            else if (index == 2)
            {
                testingGimbal = false;
            }
        }

        private void FindComponent()
        {
            bitRateTexture = this.transform.Find("Viewport/Content/bitRateNode/Text").GetComponent<Text>();
            wifiRateTeture = this.transform.Find("Viewport/Content/wifiNode/Text").GetComponent<Text>();

            mReturnEnableToggle = this.transform.Find("Viewport/Content/ReturnEnableNode/Toggle").GetComponent<Toggle>();
        }

        private void StartListen()
        {
            // Bitrate arrives through a delegate field rather than a key listener, so StopListen
            // removes this handler separately from StopListening(this).
            BRIRERELServiceManager.Instance.Video.mVideoTransferSpeed += onUpdateBitRate;
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkDebugInfo, this, result=> {
                // The null check skips the update when the Text field is not assigned.
                if(result.Succeeded && wifiRateTeture != null)
                    wifiRateTeture.text = result.Value.StringValue;
            }, true);

            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDebugLog, this, result => {

                if (result.Succeeded) {

                    // The template Text is looked up again for each message. Each log line is a
                    // copy placed under the same parent and activated, because Instantiate copies
                    // the template's active state. Moving it to sibling index 0 lists the newest
                    // line first, and each message adds one entry.
                    GameObject logGO = this.transform.Find("Viewport/Content/FlightControllerLogNode/ScrollView/Viewport/Content/Text").gameObject;
                    Text log = GameObject.Instantiate<GameObject>(logGO, logGO.transform.parent).GetComponent<Text>();
                    log.text = result.Value.StringValue;
                    log.gameObject.SetActive(true);
                    log.transform.SetSiblingIndex(0);
                }

            }, true);

            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled,this, result=> {
                if (result.Succeeded)
                {
                    // Setting Toggle.isOn raises its onValueChanged event, so it is written only
                    // when the reported value differs from the one shown.
                    if (result.Value.BoolValue != mReturnEnableToggle.isOn)
                        mReturnEnableToggle.isOn = result.Value.BoolValue;
                }
            }, true);

        }

        private void StopListen()
        {
            BRIRERELServiceManager.Instance.Video.mVideoTransferSpeed -= onUpdateBitRate;
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        /// <summary>
        /// Converts bytes to kilobytes with one decimal, e.g. 2048 gives "2.0KB/S". The Unity
        /// object test is also false for a destroyed Text.
        /// </summary>
        private void onUpdateBitRate(int bitRate)
        {
            if(bitRateTexture)
                bitRateTexture.text = (bitRate / 1024.0f).ToString("F1") + "KB/S";
        }

        private void onUpdateWifiMessage(BRIRERELKeys key, System.Object message)
        {
            if (wifiRateTeture)
                wifiRateTeture.text = message.ToString();
        }

        /// <summary>
        /// Follows the same append pattern as the debug-log listener: copy the template, activate
        /// it and move it to the top. The 1860, MC and gimbal handlers differ only in which list
        /// they write to.
        /// </summary>
        private void onUpdate1860Rece(string message)
        {
            GameObject rootGO = this.transform.Find("Viewport/Content/1860Node/ScrollView/Viewport/Content/Text").gameObject;
            Text log = GameObject.Instantiate<GameObject>(rootGO, rootGO.transform.parent).GetComponent<Text>();
            log.text = message;
            log.gameObject.SetActive(true);
            log.transform.SetSiblingIndex(0);
        }

        private void onUpdateMCRece(string message)
        {
            GameObject rootGO = this.transform.Find("Viewport/Content/MCNode/ScrollView/Viewport/Content/Text").gameObject;
            Text log = GameObject.Instantiate<GameObject>(rootGO, rootGO.transform.parent).GetComponent<Text>();
            log.text = message;
            log.gameObject.SetActive(true);
            log.transform.SetSiblingIndex(0);
        }

        private void onUpdateGimbalRece(string message)
        {
            GameObject rootGO = this.transform.Find("Viewport/Content/gimbalNode/ScrollView/Viewport/Content/Text").gameObject;
            Text log = GameObject.Instantiate<GameObject>(rootGO, rootGO.transform.parent).GetComponent<Text>();
            log.text = message;
            log.gameObject.SetActive(true);
            log.transform.SetSiblingIndex(0);
        }

        public void OnReturnEnableValueChanged(bool enable)
        {
            // Sends the toggle state as a bool parameter. The result is only logged, and the
            // toggle is not reverted when the set fails.
            BRIRERELBoolParamValue value = new BRIRERELBoolParamValue(enable);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, value, result=> {

                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Set Return Enable Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Set Return Enable Failed: " + result.ErrorDesc);

                }
            });
        }

        public void OnStartResetArmorButtonClicked()
        {
            // Starts the armor ID reset and writes success or failure only to the debug log.
            // OnCancelResetArmorButtonClicked sends the matching cancel action the same way.
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELArmorEnterResetID, (result) => {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Start Reset Armor ID Succeeded!");

                }
                else
                {
                    Debuger.Log("log_ver1.0", "Start Reset Armor ID Failed!");

                }
            });
        }

        public void OnCancelResetArmorButtonClicked()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELArmorCancelResetID, (result) => {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Cancel Reset Armor ID Succeeded!");

                }
                else
                {
                    Debuger.Log("log_ver1.0", "Cancel Reset Armor ID Failed!");

                }
            });
        }

        /// <summary>
        /// Sends the AuthenticationID step for the gimbal accessory, with the chosen dropdown index
        /// as the ID byte. The cast keeps only the low eight bits, e.g. 257 becomes 1. Success
        /// shows a prompt with the ID, and failure shows one with the error description.
        /// </summary>
        public void OnAddressingDropDownValueChanged(int value)
        {
            Debuger.Log("log_ver1.0", "Addressing Value Changed: " + value);
            BRIRERELAddressingParamValue paramValue = new BRIRERELAddressingParamValue(BRIRERELExternalAccessoryType.ExternalAccessoryGimbal, BRIRERELAddressingStep.AuthenticationID, (byte)value);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAddressing, paramValue, result => {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Addressing Addressing ID = " + value + " Succeeded!");

                     InfoShow.ShowPrompt("ID = " + value, null, "编址成功", "OK");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Addressing Addressing ID = " + value + " Failed!");


                     InfoShow.ShowPrompt(result.ErrorDesc, null, "编址失败", "OK");
                }
                
            });
        }

        public void OnAddressingBeginBttuonClicked()
        {
            Debuger.Log("log_ver1.0", "Addressing OnAddressingBeginBttuonClicked");
            // Begin and end send the StartAddressing and QuitAddressing steps with ID byte 0 and
            // show a prompt for success or failure.
            BRIRERELAddressingParamValue paramValue = new BRIRERELAddressingParamValue(BRIRERELExternalAccessoryType.ExternalAccessoryGimbal, BRIRERELAddressingStep.StartAddressing, (byte)0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAddressing, paramValue, result => {
                if (result.Succeeded)
                {
                     InfoShow.ShowPrompt("", null, "开始编址成功", "OK");
                }
                else
                {
                     InfoShow.ShowPrompt("", null, "开始编址失败", "OK");
                }
            });
        }

        public void OnAddressingEndButtonClicked()
        {
            Debuger.Log("log_ver1.0", "Addressing OnAddressingEndButtonClicked");
            BRIRERELAddressingParamValue paramValue = new BRIRERELAddressingParamValue(BRIRERELExternalAccessoryType.ExternalAccessoryGimbal, BRIRERELAddressingStep.QuitAddressing, (byte)0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAddressing, paramValue, result => {
                if (result.Succeeded)
                {
                     InfoShow.ShowPrompt("", null, "完成编址成功", "OK");
                }
                else
                {
                     InfoShow.ShowPrompt("", null, "完成编址失败", "OK");
                }
            });
        }
	}
}
