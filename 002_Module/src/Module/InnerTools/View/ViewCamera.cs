/*
 * Builds a camera control panel for a UI tool. It reads remote camera state through the
 * BRIRERELServiceManager command channel and writes user choices back to it. Awake first resolves
 * the Text widgets, then subscribes to camera keys. Each update from those keys recolours the
 * selected option or rewrites the action button label. The cached mode and recording flag that the
 * listeners store later decide what OnCameraAction sends. Voice sliders share two static flags
 * with the read-back handlers, so that a value just read from the device is not sent straight
 * back.
 */
using UnityEngine;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine.UI;
using UIKit;

namespace Module.InnerTools.View
{
	/// <summary>
	/// Unity component that serves as one page of the UITool set. Its Text fields stay null until
	/// InitUI runs in Awake.
	/// </summary>
	public class ViewCamera : UITool
	{ 
		private Text mCameraActionButtonText;
		/// <summary>
		/// Last elapsed recording time pushed by the device. It is reset to 0 locally when
		/// recording stops.
		/// </summary>
		private int mRecordingTimeInSeconds;
		/// <summary>
		/// Cached from the mode key. OnCameraAction branches on it, and before the first update it
		/// holds the enum's default value.
		/// </summary>
		private BRIRERELCameraMode mCameraMode;
		private bool mIsRecording;
		public GameObject mCameraVideoSize;
		public GameObject mCameraPhotoSize;
		private Text mCameraCaptureText;
		private Text mCameraVideoText;
		private Text mCameraVideo720P30Text;
		private Text mCameraVideo720P60Text;
		private Text mCameraVideo1080P30Text;
		private Text mCameraVideo1080P60Text;

		private Text mCameraPhotoSize720Text;

        private Text mCameraPhotoSize1080Text;

        private Text mCameraPhotoSize2KText;


        private Text mPlaySoundButtonText;

		//参数下发
		static  int playVoiceValue;
		static  int recordVoiceValue;

		private bool mPlaySoundEnabled;

		/// <summary>
		/// Display name of this tool page; the string means "camera".
		/// </summary>
		public override string GetName()
		{
			return "相机";
		}

        private void OnDestroy()
        {
            // Passes the same object that Awake registered as owner in every StartListeningOnKey
            // call, so callbacks stop targeting this destroyed component.
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }

        private void UpdateUI()
        {
            // Reads the value the command channel already holds for the mode key instead of a
            // callback result, so the same method can be used both as a listener and right after
            // subscribing. When Value is null nothing is changed.
            var result = Singleton<BRIRERELServiceManager>.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.BRIRERELCameraMode);
            if (result.Value != null)
            {
                Debuger.Log("log_ver1.0", "RM: BRIRERELCameraMode " + result.Value.IntValue);

                mCameraMode = (BRIRERELCameraMode)result.Value.IntValue;

                // Only the photography value selects photo layout. Any other mode value falls into
                // the video branch, which shows the video size options and a start-recording label
                // with the elapsed time.
                if (mCameraMode == BRIRERELCameraMode.BRIRERELCameraModePhotography)
                {
                    mCameraCaptureText.color = Color.yellow;
                    mCameraVideoText.color = Color.white;

                    mCameraActionButtonText.text = "拍照";

                    mCameraVideoSize.SetActive(false);
                    mCameraPhotoSize.SetActive(true);
                }
                else
                {
                    mCameraCaptureText.color = Color.white;
                    mCameraVideoText.color = Color.yellow;

                    mCameraActionButtonText.text = "开始录像 " + GetCurrentRecordingTime();

                    mCameraVideoSize.SetActive(true);
                    mCameraPhotoSize.SetActive(false);
                }

            }
        }

        public void Awake()
		{
			// InitUI must run before any listener is registered, because the callbacks write to
			// the Text fields it resolves.
			InitUI();

			// Both flags are reset to -1 so the first slider change after loading is sent to the
			// device.
			playVoiceValue = -1;
			recordVoiceValue = -1;

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraMode, this, result =>
            {
                UpdateUI();
            }, true);

            // Applies the cached mode once immediately, in addition to the listener registered
            // above.
            UpdateUI();

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraCurrentRecordingTimeInSeconds, this, result =>
            {
                if (result.Succeeded)
                {
                    mRecordingTimeInSeconds = result.Value.IntValue;

                    // The label prefix follows the cached recording flag ("停止录像" stop, "开始录像"
                    // start). The time suffix comes from the value just stored.
                    if (mIsRecording)
                    {
                        mCameraActionButtonText.text = "停止录像 " + GetCurrentRecordingTime();
                    }
                    else 
                    {
					    mCameraActionButtonText.text = "开始录像 " + GetCurrentRecordingTime();
                    }

                }
            }, true);

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraIsRecording, this, result =>
            {
                if(result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "RM: BRIRERELCameraIsRecording " + result.Value.BoolValue);

                    mIsRecording = result.Value.BoolValue;

                    if (result.Value.BoolValue)
                    {
                        mCameraActionButtonText.text = "停止录像 " + GetCurrentRecordingTime();
                        mCameraActionButtonText.color = Color.red;
                    }
                    else
                    {
                        mCameraActionButtonText.color = Color.black;

						// The time is cleared when recording stops, so the idle label reads "开始录像
						// 00:00" rather than the last elapsed time.
						mRecordingTimeInSeconds = 0;

                        mCameraActionButtonText.text = "开始录像 " + GetCurrentRecordingTime();
                    }
                }
             }, true);

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraPhotoSize, this, result =>
            {
                if(result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "RM: BRIRERELCameraPhotoSize " + result.Value.IntValue);

                    // The 720 and 1080 values each highlight their own label. Every other value,
                    // 2K included, highlights the 2K label.
                    var photoSize = (BRIRERELCameraPhotoSize)result.Value.IntValue;

                    if(photoSize == BRIRERELCameraPhotoSize.BRIRERELCameraPhotoSize_720)
                    {
                        mCameraPhotoSize2KText.color = Color.white;
                        mCameraPhotoSize1080Text.color = Color.white;
                        mCameraPhotoSize720Text.color = Color.yellow;
                        
					}
					else if (photoSize == BRIRERELCameraPhotoSize.BRIRERELCameraPhotoSize_1080)
                    {
                        mCameraPhotoSize2KText.color = Color.white;
                        mCameraPhotoSize1080Text.color = Color.yellow;
                        mCameraPhotoSize720Text.color = Color.white;
                    }
                    else
                    {
                        mCameraPhotoSize2KText.color = Color.yellow;
                        mCameraPhotoSize1080Text.color = Color.white;
                        mCameraPhotoSize720Text.color = Color.white;
                    }
                }
            }, true);

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraVideoFormat, this, result =>
            {
                if(result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "RM: BRIRERELCameraVideoSize " + result.Value.IntValue);


                    // Only the two formats that the buttons below can set are matched. Any other
                    // format value leaves all four label colours unchanged.
                    switch ((BRIRERELCameraVideoFormat)result.Value.IntValue)
                    {
                        case BRIRERELCameraVideoFormat.BRIRERELCameraVideo_720x302397:
                            mCameraVideo720P30Text.color = Color.yellow;
                            mCameraVideo720P60Text.color = Color.white;
                            mCameraVideo1080P30Text.color = Color.white;
                            mCameraVideo1080P60Text.color = Color.white;
                            break;
                        case BRIRERELCameraVideoFormat.BRIRERELCameraVideo_1080x302397:
                            mCameraVideo720P30Text.color = Color.white;
                            mCameraVideo720P60Text.color = Color.white;
                            mCameraVideo1080P30Text.color = Color.yellow;
                            mCameraVideo1080P60Text.color = Color.white;
                            break;
                        default:
                            break;
                    }
                }
            }, true);

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, this, result =>
            {
                if (result.Succeeded)
                {
                    mPlaySoundEnabled = result.Value.BoolValue;
                    // The button shows the action a press will take: "关" (off) while sound is
                    // enabled and "开" (on) while it is disabled.
                    mPlaySoundButtonText.text = mPlaySoundEnabled ? "关" : "开";
                }
            }, true);

			Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraCurrentCameraIndex, this, result =>
			{
				if (result.Succeeded)
				{
					// The current camera index is only logged; no UI element reflects it.
					Debuger.Log("log_ver1.0", "Camera: current index: " + result.Value.IntValue);
				}
			}, true);
        }

        public void OnCaptureModeButtonClicked()
        {
            // Only requests the change. The labels update when the mode listener in Awake fires
            // with the new value.
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraMode, (long)BRIRERELCameraMode.BRIRERELCameraModePhotography);
        }

        public void OnVideoModeButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraMode, (long)BRIRERELCameraMode.BRIRERELCameraModeVideo);
        }

        public void On720P30FpsVideoSizeButtonClicked()
        {
            // The selection highlight is applied by the video format listener once the device
            // reports the new value, not here.
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, (long)BRIRERELCameraVideoFormat.BRIRERELCameraVideo_720x302397);
        }

        public void On720P60FpsVideoSizeButtonClicked()
        {
        }

        public void On1080P30FpsVideoSizeButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, (long)BRIRERELCameraVideoFormat.BRIRERELCameraVideo_1080x302397);
        }

        public void On1080P60FpsVideoSizeButtonClicked()
        {
        }

        public void On720PPhotoSizeButtonClicked()
        { 
            // As with video formats, the colour change waits for the photo size listener.
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraPhotoSize, (long)BRIRERELCameraPhotoSize.BRIRERELCameraPhotoSize_720);
        }

        public void On1080PPhotoSizeButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraPhotoSize, (long)BRIRERELCameraPhotoSize.BRIRERELCameraPhotoSize_1080);
        }

        public void On2KPhotoSizeButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraPhotoSize, (long)BRIRERELCameraPhotoSize.BRIRERELCameraPhotoSize_2K);
        }

        // switch the camera display on the remote controller
        public void OnMainCameraButtonClicked()
        {
            // Index 0 is sent by this handler and index 1 by OnSecondaryCameraButtonClicked. The
            // result is only logged.
            BRIRERELLongParamValue param = new BRIRERELLongParamValue(0);
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraSwitch, param, (result) => 
            {
                if(result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Camera: switch succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Camera: switch failed");
                }
            });
        }

        public void OnSecondaryCameraButtonClicked()
        {
            BRIRERELLongParamValue param = new BRIRERELLongParamValue(1);
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraSwitch, param, (result) =>
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Camera: switch succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Camera: switch failed");
                }
            });
        }

        public void OnCameraDigitalZoomValueChanged(float value)
        {
            Debuger.Log("log_ver1.0", "RM: OnCameraDigitalZoomValueChanged " + value);
            
            // Scales the slider value by ten and truncates toward zero when casting, so 1.25
            // becomes 12 and 2.99 becomes 29.
            long length = (long)(value * 10);

            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, length);
        }

        public void OnCameraAction()
        {
            Debuger.Log("log_ver1.0", "RM: OnCameraAction ");
            // The choice is based on cached state from the listeners, not a fresh read. In video
            // mode the recording flag picks stop or start; every other mode shoots a photo.
            if (mCameraMode == BRIRERELCameraMode.BRIRERELCameraModeVideo)
            {
				if (mIsRecording)
				{
					Debuger.Log("log_ver1.0", "RM: BRIRERELCameraStopRecordVideo ");

					Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStopRecordVideo);
				}
				else
				{
					Debuger.Log("log_ver1.0", "RM: BRIRERELCameraStartRecordVideo ");
					Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStartRecordVideo);
				}
            }
            else
            {
                Debuger.Log("log_ver1.0", "RM: BRIRERELCameraStartShootPhoto ");
                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStartShootPhoto);
            }
        }

		// 播放参数失败的原因是两个指令的回调会交叉，会把收到的参数赋值给下一个
		public void getVoiceFixed()
		{
			// Two independent reads are issued back to back. Each success callback writes its own
			// slider through onUpdateRecordVoice or onUpdatePlayVoice, which also set the static
			// flags.
			Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELMainControllerGetRecordSetting, (result)=>
			{
				if (result.Succeeded)
				{
					onUpdateRecordVoice (BRIRERELKeys.BRIRERELMainControllerGetRecordSetting, result.Value.IntValue);
				}

			});
			Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELMainControllerGetPlayRecordSetting, (result)=>
			{
				if (result.Succeeded)
				{
					onUpdatePlayVoice (BRIRERELKeys.BRIRERELMainControllerGetPlayRecordSetting, result.Value.IntValue);
				}

			});
		}

		//设置录音(播放)的状态
		public void setRecordState(int state){
			// Forwards the caller's integer unchanged, widened to long.
			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELMainControllerRecordState, (long)state);
		}

		//设置录音(播放) 的属性
		public void setPlayAttribute()
		{
			Text textLayout = this.transform.Find ("Viewport/Content/playNode/InputField/Text").GetComponent<Text> ();
			int dataInt = -1;
			try
			{
				// int.Parse throws on empty text, non-digits or values outside the int range. The
				// catch then logs and returns, so nothing is sent in those cases.
				dataInt = int.Parse(textLayout.text);
			}
			catch (System.Exception e)
			{
				Debug.LogError("PlayRecord EffectID not value : " + e.ToString ());
				return;
			}

			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELMainControllerPlayRecordAttr, (long)dataInt);
		}
		//设置播放时音量大小
		public void setPlayVoice()
		{
			Slider slider = this.transform.Find ("Viewport/Content/voiceNode/playSlider").GetComponent<Slider> ();

			// Skips one send right after onUpdatePlayVoice. For example, a device reading of 50
			// sets the flag to 50, this call sends nothing and resets it to -1, and the next
			// slider change is sent. The slider float is truncated, so 37.8 is sent as 37.
			if (playVoiceValue == -1) 
			{
				Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELMainControllerSetPlayRecordSetting, (long)(int)slider.value);
			}
			playVoiceValue = -1;
		}
		//设置录音时音量大小
		public void setRecordVoice()
		{
			Slider slider = this.transform.Find ("Viewport/Content/recordVoiceNode/playSlider").GetComponent<Slider> ();

			// Same one-shot skip as setPlayVoice, driven by recordVoiceValue and
			// onUpdateRecordVoice.
			if (recordVoiceValue == -1)
			{
				Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELMainControllerSetRecordSetting, (long)(int)slider.value);
			}
			recordVoiceValue = -1;
		}

        public void OnPlaySoundSwitchButtonClicked()
        {
            // The defaults turn sound on and start recording. When the cached flag says sound is
            // already enabled, both values flip to off and stop.
            long state = 1;

            long test_id = BRIRERELCommonTestID.StartRecordSound;

            if(mPlaySoundEnabled)
            {
                state = 0;

                test_id = BRIRERELCommonTestID.StopRecordSound;
            }

            // The bool flag and the test id are sent as two separate commands. The button label
            // changes only when the sound-enabled listener reports the new value.
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, new BRIRERELBoolParamValue(state == 1 ? true : false), (result) =>
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "RM: Set Succeeded");
                }
            });

            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELProductTest, test_id);
        }

        public void OnPlayCacheSoundButtonClicked()
        {
			// These cache buttons each send one test id on the product test key, with no callback
			// and no local state change.
			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELProductTest, BRIRERELCommonTestID.PlayRecordSound);
        }

        public void OnStartVideoCacheButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELProductTest, BRIRERELCommonTestID.StartRecordVideo);
        }

        public void OnStopVideoCacheButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELProductTest, BRIRERELCommonTestID.StopRecordVideo);
        }

        public void OnPlayVideoCacheButtonClicked()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELProductTest, BRIRERELCommonTestID.PlayRecordVideo);
        }

        private void InitUI()
		{
			// All lookups share one try block. If any path is not found, GetComponent on the null
			// result throws, that field and all later ones stay null, and the exception is only
			// logged.
			try
			{
				mCameraActionButtonText = transform.Find("Viewport/Content/CameraActionNode/Button/Text").GetComponent<Text>();

                // Sets the photo label as the starting text; UpdateUI replaces it once a mode
                // value is available.
                mCameraActionButtonText.text = "拍照";

                mCameraVideoText = transform.Find("Viewport/Content/CameraModeNode/RecordVideo").GetComponent<Text>();
                mCameraCaptureText = transform.Find("Viewport/Content/CameraModeNode/TakePhoto").GetComponent<Text>();

                mCameraVideo720P30Text = transform.Find("Viewport/Content/CameraVideoSizeNode/T720_30").GetComponent<Text>();
                mCameraVideo720P60Text = transform.Find("Viewport/Content/CameraVideoSizeNode/T720_60").GetComponent<Text>();
                mCameraVideo1080P30Text = transform.Find("Viewport/Content/CameraVideoSizeNode/T1080_30").GetComponent<Text>();
                mCameraVideo1080P60Text = transform.Find("Viewport/Content/CameraVideoSizeNode/T1080_60").GetComponent<Text>();

			    mCameraPhotoSize720Text = transform.Find("Viewport/Content/CameraPhotoSizeNode/Text3").GetComponent<Text>();

                mCameraPhotoSize1080Text = transform.Find("Viewport/Content/CameraPhotoSizeNode/Text2").GetComponent<Text>();

                mCameraPhotoSize2KText = transform.Find("Viewport/Content/CameraPhotoSizeNode/Text1").GetComponent<Text>();

                mPlaySoundButtonText = transform.Find("Viewport/Content/PlaySoundNode/PlaySoundButton/Text").GetComponent<Text>();

            }
			catch (System.Exception e)
			{
				Debug.Log("RM: InitUI Exception " + e.ToString());
			}
        }

		private string GetCurrentRecordingTime()
		{
			// Minutes wrap at 60, so hours are dropped. For example, 3725 seconds gives 3725 % 60
			// = 5 and (3725 / 60) % 60 = 2, which formats as "02:05".
			int seconds = mRecordingTimeInSeconds % 60;
			int minutes = (mRecordingTimeInSeconds / 60) % 60;

			return string.Format("{0:D2}:{1:D2}", minutes, seconds);
		}

		void onUpdatePlayVoice(BRIRERELKeys key, int message)
		{
			Slider slider = this.transform.Find ("Viewport/Content/voiceNode/playSlider").GetComponent<Slider> ();

			// The flag is set before the slider is written, so setPlayVoice can tell that this
			// slider value came from the device. The key argument is not used.
			playVoiceValue = message;
			slider.value = message;
		}
		void onUpdateRecordVoice(BRIRERELKeys key, int message)
		{
			Slider slider = this.transform.Find ("Viewport/Content/recordVoiceNode/playSlider").GetComponent<Slider> ();

			// Record-volume counterpart of onUpdatePlayVoice, using the recordVoiceNode slider and
			// the recordVoiceValue flag.
			recordVoiceValue = message;
			slider.value = message;
		}

		public void OnNormalButtonClicked()
		{
			// The three quality buttons differ only in the float they send for the video transfer
			// rate key: 2.4, 3.4 or 6.0, matching the values in their log messages.
			BRIRERELFloatParamValue param = new BRIRERELFloatParamValue(2.4f);
			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoTransRate, param, (result) =>
			{
				if (result.Succeeded)
				{
					Debuger.Log("log_ver1.0", "BRIRERELCameraVideoTransRate Set 2.4Mbps");
				}
			});
		}

		public void OnGoodButtonClicked()
		{
			BRIRERELFloatParamValue param = new BRIRERELFloatParamValue(3.4f);
			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey (BRIRERELKeys.BRIRERELCameraVideoTransRate, param, (result) => {
				if (result.Succeeded)
				{
					Debuger.Log("log_ver1.0", "BRIRERELCameraVideoTransRate Set 3.4Mbps");
				}
			});
		}

		public void OnBestButtonClicked()
		{
			BRIRERELFloatParamValue param = new BRIRERELFloatParamValue(6.0f);
			Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoTransRate, param, (result) => {
				if (result.Succeeded)
				{
					Debuger.Log("log_ver1.0", "BRIRERELCameraVideoTransRate Set 6.0Mbps");
				}
			});
		}

	}
}
