/*
 * Moves three scale markers on the first-person view with the gimbal attitude, and shows or hides
 * itself from the FPVGimbalScaleEnable display setting. Awake finds the markers, subscribes to
 * attitude updates through the lazily created controller and applies the saved setting; OnDestroy
 * drops both subscriptions. Because the setting listener stays registered while the object is
 * inactive, a later setting change can show it again.
 */
using UnityEngine;
using Base.CONTROL;

namespace UI
{
    using BRIREREL;
    using BRIREREL.Foundations;
    using COMMON;
    using Base.TOOL;

    public class GimbalInfo : MonoBehaviour
    {
        private RectTransform mLeft;
        private RectTransform mRight;
        private RectTransform mTop;

        private IControl mController;
        /// <summary>
        /// Created on first use, so Awake and OnDestroy get a controller for the current mode
        /// without a separate setup step.
        /// </summary>
        private IControl Controller
        {
            get
            {
                if (mController == null)
                {
                    mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                }

                return mController;
            }
        }

        private void Awake()
        {
            mLeft = transform.Find("Left/Image").GetComponent<RectTransform>();
            mRight = transform.Find("Right/Image").GetComponent<RectTransform>();
            mTop = transform.Find("Top/Image").GetComponent<RectTransform>();

            Controller.AddListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalAttitude, this);

            bool enable = SettingManager.GetValue<bool>("Display", "FPVGimbalScaleEnable");
            gameObject.SetActive(enable);
            SettingManager.GetSettingData("Display", "FPVGimbalScaleEnable").StartListener(OnFPVGimbalScaleEnable);
        }

        private void OnDestroy()
        {
            Controller.RemoveListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalAttitude, this);

            SettingManager.GetSettingData("Display", "FPVGimbalScaleEnable").StopListener(OnFPVGimbalScaleEnable);
        }

        private void OnGimbalAttitude(params object[] args)
        {
            float pitch = (float)args[0];
            float yaw = (float)args[1];
            float roll = (float)args[2];
            
            // Pitch moves both side markers vertically by 6.4 units per unit, with the sign
            // flipped: pitch 10 puts them at y = -64. Yaw moves the top marker horizontally by
            // 1.42 per unit, also flipped: yaw 20 gives x = -28.4.
            mLeft.anchoredPosition = new Vector2(-28, -pitch * 6.4f);
            mRight.anchoredPosition = new Vector2(28, -pitch * 6.4f);
            mTop.anchoredPosition = new Vector2(-yaw * 1.42f, 15);
        }

        private void OnFPVGimbalScaleEnable(object type)
        {
            bool enable = (bool)type;
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "OnFPVGimbalScaleEnable:" + enable);
            if (enable)
            {
                // With the setting on, the scale is still hidden when connected and the working
                // device list has no gimbal; when not connected, it is shown.
                if (mController.IsConnect()
                    && !mController.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
