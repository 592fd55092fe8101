/*
 * Screen for adjusting the aiming reticle offset. On enable it opens the FPV tool view, sets the
 * reticle sprite from the ReticleType setting, reads the FPV size, puts the robot in a no-move
 * safe mode and pulls the robot's current sight bead position. The offset lives in mDelta as
 * integer steps, where 100 steps display as 1.00. W/A/S/D move it one step at a time within ±50,
 * and UpdateTextLabelAndPos turns it into the reticle's anchored position and the X/Y labels.
 * mZoom, fed by the camera zoom listener, scales both the pulled position and the value OnOK sends
 * back.
 */
using System.Collections.Generic;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using LOGIC;
using LOGIC;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Setting.View
{
    public class ReticleSettingView : MonoBehaviour
    {
        private RectTransform mReticle;
        private RectTransform mImage;
        /// <summary>
        /// Digital zoom factor; it is 100 until the camera reports one.
        /// </summary>
        private int mZoom = 100;
        private Base.CONTROL.IControl mControl = null;


        private Image mReticleImage;
        private Vector2 mFPVSize;
        private MyTuple<int, int> mDelta = new MyTuple<int, int>(0, 0);
        private Vector2 mAnchoredPos;
        private Vector2 mPreDelta;

        void Awake()
        {
            // Assumes children "Image" and "Image/Reticle" exist; otherwise Find returns null and
            // GetComponent throws.
            mImage = transform.Find("Image").GetComponent<RectTransform>();
            mReticle = transform.Find("Image/Reticle").GetComponent<RectTransform>();
            mReticleImage = transform.Find("Image/Reticle").GetComponent<Image>();
            mControl = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
        }

        void OnEnable()
        {
            var dictionary6 = new Dictionary<string, string>();
            dictionary6.Add("type", "recitle_adjust");
            COMMON.EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage" , dictionary6);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_FPVTool, transform.Find("FPVNode").gameObject);
            EventMachine.SendEvent(CommonEventID.Event_UIFPVTools_Type, OpenFPVToolType.EReticleSettingView);
            Debuger.Log("log_ver1.0", "OnEnable UpdateRobotSightBeadPosition");
        
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
            // The pulled position is scaled by whatever mZoom holds when the reply arrives.
            mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, UpdateRobotSightBeadPosition);
            var t = SettingManager.GetSettingData(new[] { "Display", "ReticleType" });
            SetReticleType(t.GetValue<int>());
            // Keeps the sprite in step with later ReticleType changes while the view is open.
            t.StartListener((i) => {SetReticleType((int) i);});

            var fpv = SettingManager.GetSettingData(new[] { "Display", "FPVFullDisplay" });
            // Read once here; the FPV size sets how far one offset step moves the reticle.
            SetFPVSize(fpv.GetValue<bool>());

            mControl.SendSystemSafeMode(BRIRERELSystemSafeMode.CannotMove);
            
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
            
            // Sends the single-player configuration table with an empty completion callback.
            mControl.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.SinglePlayer),
            (value =>
            {

            }));
        }

        void OnDisable()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_FPVTool, transform.Find("FPVNode").gameObject);

            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
        }

        public void SetFPVSize(bool value)
        {
            mFPVSize = Common.GetFPVSize(value);
        }
        
        private void OnRobomasterConnection(params object[] args)
        {
            // Hiding the view runs OnDisable, which removes this listener and the zoom listener.
            if (!mControl.IsConnect())
            {
                gameObject.SetActive(false);
            }
        }
        
        private void OnRobotCameraDigitalZoomChange(params object[] args)
        {
            // Small factors are taken as tenths: a reported 20 becomes 200, while 150 is kept.
            mZoom = (int) args[0];
            if (mZoom < 100)
            {
                mZoom *= 10;
            }

            Debuger.Log("log_ver1.0", "OnRobotCameraDigitalZoomChange:" + mZoom);
        }

        private void UpdateRobotSightBeadPosition(params object[] args)
        {
        
            // this != null uses Unity's destroyed-object check, so a reply that arrives after
            // destruction is ignored.
            if (this != null && gameObject.activeSelf)
            {
                var sight = (Vector2) args[0];
                // The normalized position is multiplied by 2000, rounded up and scaled by
                // zoom/1000; at zoom 100, x = 0.25 gives 500 * 0.1 = 50 steps.
                mDelta.Item1 = (int) (Mathf.CeilToInt(sight.x * 2000) * (mZoom / 1000f));
                mDelta.Item2 = (int) (Mathf.CeilToInt(sight.y * 2000) * (mZoom / 1000f));
                mPreDelta.x = mDelta.Item1;
                mPreDelta.y = mDelta.Item2;
                UpdateTextLabelAndPos();
                Debuger.Log("log_ver1.0", "UpdateRobotSightBeadPosition x:" + mDelta.Item1 + " y:" + mDelta.Item2);
            }
        }

        private void UpdateTextLabelAndPos()
        {
            // The clamp range grows with zoom: ±100 steps at zoom 100, ±200 at zoom 200.
            mDelta.Item1 = (int) Mathf.Clamp(mDelta.Item1, -100 * (mZoom / 100f), 100 * (mZoom / 100f));
            mDelta.Item2 = (int) Mathf.Clamp(mDelta.Item2, -100 * (mZoom / 100f), 100 * (mZoom / 100f));

            // Each step moves the reticle a quarter percent of the FPV size: 40 steps on a width
            // of 1920 give 40 * 1920 * 0.25 / 100 = 192 units.
            mAnchoredPos.x = mDelta.Item1 * mFPVSize.x * 0.25f / 100f;
            mAnchoredPos.y = mDelta.Item2 * mFPVSize.y * 0.25f / 100f;
            mReticle.anchoredPosition = mAnchoredPos;

            string xStr = "0.00";
            string yStr = "0.00";
            // Positive values get an explicit plus sign: 25 shows as +0.25 and -7 as -0.07.
            if (mDelta.Item1 > 0)
            {
                xStr = string.Format("+{0}", (mDelta.Item1 / 100f).ToString("F2"));
            }
            else if (mDelta.Item1 < 0)
            {
                xStr = (mDelta.Item1 / 100f).ToString("F2");
            }
            else
            {
                xStr = "0.00";
            }

            if (mDelta.Item2 > 0)
            {
                yStr = string.Format("+{0}", (mDelta.Item2 / 100f).ToString("F2"));
            }
            else if (mDelta.Item2 < 0)
            {
                yStr = (mDelta.Item2 / 100f).ToString("F2");
            }
            else
            {
                yStr = "0.00";
            }

            transform.Find("bg/X").GetComponent<Text>().text = xStr;
            transform.Find("bg/Y").GetComponent<Text>().text = yStr;
        }

        /// <summary>
        /// Zeroes the offset locally; nothing reaches the robot until OnOK.
        /// </summary>
        public void OnReset()
        {
            mDelta.Item1 = 0;
            mDelta.Item2 = 0;
            UpdateTextLabelAndPos();
        }

        public void SetReticleType(int i)
        {
            if (mReticleImage != null)
            {
                // Type 1 uses ui_target3; 0 and every other value use ui_target1.
                if (i == 0)
                {
                    mReticleImage.sprite = Resources.Load<Sprite>("UI/Common/FPV/reticle/ui_target1");
                }
                else if (i == 1)
                {
                    mReticleImage.sprite = Resources.Load<Sprite>("UI/Common/FPV/reticle/ui_target3");
                }
                else
                {
                    mReticleImage.sprite = Resources.Load<Sprite>("UI/Common/FPV/reticle/ui_target1");
                }
            }
        }

        public void OnOK()
        {
            Debuger.Log("log_ver1.0", "x ===========>" + mDelta.Item1 + " y==================>" + mDelta.Item2);
            // Reverses the scaling in UpdateRobotSightBeadPosition: 50 steps at zoom 100 send 50 /
            // 200 = 0.25, the value that produced them.
            var value = new Vector2((float) (mDelta.Item1) / (float) (2 * mZoom), (float) (mDelta.Item2) / (float) (2 * mZoom));
            mControl.SendSightRect(value);
        }

        /// <summary>
        /// Each press moves one step and is undone when it leaves the ±50 box, so a rejected press
        /// does not refresh the display.
        /// </summary>
        public void OnPressW()
        {
            mDelta.Item2 += 1;
            Debuger.Log("log_ver1.0", "Press W");
            if (!CheckDeltaLegal())
            {
                mDelta.Item2 -= 1;
                return;
            }
        
            UpdateTextLabelAndPos();
        }

        public void OnPressS()
        {
            mDelta.Item2 -= 1;
            Debuger.Log("log_ver1.0", "Press S");
            if (!CheckDeltaLegal())
            {
                mDelta.Item2 += 1;
                return;
            }
        
            UpdateTextLabelAndPos();
        }

        public void OnPressA()
        {
            mDelta.Item1 -= 1;
            Debuger.Log("log_ver1.0", "Press A");
            if (!CheckDeltaLegal())
            {
                mDelta.Item1 += 1;
                return;
            }
        
        
            UpdateTextLabelAndPos();
        }

        public void OnPressD()
        {
            mDelta.Item1 += 1;
            Debuger.Log("log_ver1.0", "Press D");
            if (!CheckDeltaLegal())
            {
                mDelta.Item1 -= 1;
                return;
            }
        
        
            UpdateTextLabelAndPos();
        }
    

        /// <summary>
        /// The limit is ±50 steps on either axis, shown as ±0.50.
        /// </summary>
        private bool CheckDeltaLegal()
        {
            if (Mathf.Abs(mDelta.Item1) > 50 || Mathf.Abs(mDelta.Item2) > 50)
            {
                return false;
            }
            else
            {
                 return true;
            }
        }

        public void OnReturnToZero()
        {
            mDelta.Item1 = 0;
            mDelta.Item2 = 0;
            UpdateTextLabelAndPos();
        }
    }
}
