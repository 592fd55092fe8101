/*
 * Gimbal tool panel that forwards mode choices, reset and calibration requests to the service
 * command channel and plots a response curve for yaw and for pitch. In Start, a one-shot listener
 * sets the work-mode toggle from the device's current value. Both curves are then drawn once so
 * they appear before any slider moves. The curve methods also serve as slider callbacks; they
 * resolve their controls lazily and recompute 32 points from deadzone, normalization, exponent and
 * gain. Automatic calibration registers a progress listener before starting the action.
 */
using BRIREREL;
using BRIREREL.Foundations;
using System.Collections.Generic;
using UI;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
namespace Module.InnerTools.View
{
    public class ViewGimbal : UITool
    {
        /// <summary>
        /// Yaw and pitch each have their own four parameter sliders and line renderer, filled on
        /// first use by the matching curve method.
        /// </summary>
        private Slider mDeadzoonYaw;
        private Slider mNormalizationYaw;
        private Slider mAYaw;
        private Slider mKYaw;
        private Slider mDeadzoonPitch;
        private Slider mNormalizationPitch;
        private Slider mAPitch;
        private Slider mKPitch;
        private UILineRenderer mDrawLineYaw;
        private UILineRenderer mDrawLinePitch;

        public override string GetName()
        {
            return "云台";
        }

        private void Start()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalWorkMode, this, result =>
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "##### BRIRERELGimbalWorkMode" + result.Value.IntValue);
                    // Toggles are numbered from Text1, so a work mode of 0 selects "Text1" and a
                    // mode of 2 selects "Text3".
                    transform.Find("Viewport/Content/GimbalModeNode/Text" + (result.Value.IntValue + 1))
                        .GetComponent<Toggle>().isOn = true;
                    // Listening stops after the first successful value, so later device-side mode
                    // changes do not move the toggles; this only seeds the initial state.
                    Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(BRIRERELKeys.BRIRERELGimbalWorkMode, this);
                }
            }, true);
            OnEXPYawChangeValue();
            OnEXPPitchChangeValue();
        }
        private void OnDestroy()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }

        public void OnGimbalMode(int id)
        {
            Debuger.Log("log_ver1.0", "GimbalMode\t:" + id);
            // The id is written as the work mode with no result callback, so a failed write is not
            // reported here.
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELGimbalWorkMode, id, null);
        }

        public void OnGimbalControlMode(int id)
        {
            Debuger.Log("log_ver1.0", "GimbalControlMode\t:" + id);
            Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELGimbalControlMode, id, null);
        }

        public void OnResetGimbal()
        {
            Debuger.Log("log_ver1.0", "ResetGimbal");
            // Reset and the calibration action pass no callback; only the request itself is
            // logged.
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalResetPosition, null);
        }
        public void OnGimbalCalibrationButtonClicked()
        {
            Debuger.Log("log_ver1.0", "RM: OnGimbalCalibrationButtonClicked");
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalCalibration, null);
        }

        public void OnEXPYawChangeValue()
        {
            // Each reference is looked up once, on the first call, and reused afterwards, so Start
            // and slider events can call this in any order.
            if (mDeadzoonYaw == null)
            {
                mDeadzoonYaw = transform.Find("Viewport/Content/EXPControlNode/EXPFrameYaw/DeadzoneNode/Slider").GetComponent<Slider>();
            }
            if (mNormalizationYaw == null)
            {
                mNormalizationYaw = transform.Find("Viewport/Content/EXPControlNode/EXPFrameYaw/NormalizationNode/Slider").GetComponent<Slider>();
            }
            if (mAYaw == null)
            {
                mAYaw = transform.Find("Viewport/Content/EXPControlNode/EXPFrameYaw/ANode/Slider").GetComponent<Slider>();
            }
            if (mKYaw == null)
            {
                mKYaw = transform.Find("Viewport/Content/EXPControlNode/EXPFrameYaw/KNode/Slider").GetComponent<Slider>();
            }
            if (mDrawLineYaw == null)
            {
                mDrawLineYaw = transform.Find("Viewport/Content/EXPControlNode/EXPFrameYaw/DrawLine").GetComponent<UILineRenderer>();
            }

            float mDeadzoonValue = mDeadzoonYaw.value;
            float mNormalizationValue = mNormalizationYaw.value;
            float mAValue = mAYaw.GetComponent<Slider>().value;
            float mKValue = mKYaw.GetComponent<Slider>().value;

            List<Vector2> mList = new List<Vector2>();
            // Samples i = 0, 4, ..., 124 give 32 points; x is i*4 (0 to 496) and y is the curve
            // value clamped to 0..5 and scaled by 128, so y runs from 0 to 640.
            for (int i = 0; i < 128; i += 4)
            {
                float mClampI = Mathf.Clamp((i - mDeadzoonValue), 0, 512);
                // Input below the deadzone gives 0; otherwise y = K * ((i - deadzone) /
                // normalization)^A. With deadzone 20, normalization 100, A 2, K 1 and i 60: 40/100
                // = 0.4, squared 0.16, plotted at (240, 20.48).
                float mY = mKValue * Mathf.Pow(mClampI / mNormalizationValue, mAValue);
                mList.Add(new Vector2(i * 4, Mathf.Clamp(mY, 0, 5) * 128));
            }
            mDrawLineYaw.Points = mList.ToArray(); 
        }

        public void OnEXPPitchChangeValue()
        {
            if (mDeadzoonPitch == null)
            {
                mDeadzoonPitch = transform.Find("Viewport/Content/EXPControlNode/EXPFramePitch/DeadzoneNode/Slider").GetComponent<Slider>();
            }
            if (mNormalizationPitch == null)
            {
                mNormalizationPitch = transform.Find("Viewport/Content/EXPControlNode/EXPFramePitch/NormalizationNode/Slider").GetComponent<Slider>();
            }
            if (mAPitch == null)
            {
                mAPitch = transform.Find("Viewport/Content/EXPControlNode/EXPFramePitch/ANode/Slider").GetComponent<Slider>();
            }
            if (mKPitch == null)
            {
                mKPitch = transform.Find("Viewport/Content/EXPControlNode/EXPFramePitch/KNode/Slider").GetComponent<Slider>();
            }
            if (mDrawLinePitch == null)
            {
                mDrawLinePitch = transform.Find("Viewport/Content/EXPControlNode/EXPFramePitch/DrawLine").GetComponent<UILineRenderer>();
            }

            float mDeadzoonValue = mDeadzoonPitch.value;
            float mNormalizationValue = mNormalizationPitch.value;
            float mAValue = mAPitch.GetComponent<Slider>().value;
            float mKValue = mKPitch.GetComponent<Slider>().value;

            List<Vector2> mList = new List<Vector2>();
            // Same sampling and formula as the yaw curve, driven by the pitch sliders.
            for (int i = 0; i < 128; i += 4)
            {
                float mClampI = Mathf.Clamp((i - mDeadzoonValue), 0, 512);
                float mY = mKValue * Mathf.Pow(mClampI / mNormalizationValue, mAValue);
                mList.Add(new Vector2(i * 4, Mathf.Clamp(mY, 0, 5) * 128));
            }
            mDrawLinePitch.Points = mList.ToArray();
        }

        public void OnAutoCalibrate()
        {
            // The listener is registered before the action starts so the earliest progress pushes
            // are shown; the log prints IntValue while the label shows LongValue as a percentage.
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, this, result =>
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "##### BRIRERELGimbalCalibrationProgress: " + result.Value.IntValue);
                    transform.Find("Viewport/Content/GimbalAutoCalibration/progress").GetComponent<Text>().text = string.Format("{0}%", result.Value.LongValue);
                }
            }, true);
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalAutoCalibrate, null);
        }
    }
}
