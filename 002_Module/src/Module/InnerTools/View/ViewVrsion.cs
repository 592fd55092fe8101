/*
 * Shows and switches the vision detection modes in a debug tool panel. Start finds four button
 * labels, sets them all to OFF and subscribes to two keys. Pushes on the first key are only
 * logged, with the rectangle count and the first rectangle. Pushes on the second key record the
 * current detection type and relight the labels so that at most one reads ON. Each mode button
 * requests its own type, or None when that type is already the recorded one, and the labels change
 * only when the service pushes the new type back. Other buttons send confirm actions and a fixed
 * tracking rectangle, or add and remove a rectangle-drawing overlay, and OnDestroy stops listening
 * for this component.
 */
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewVrsion : UITool
    {
        /// <summary>
        /// Labels of the four mode buttons, found in Start by fixed child paths under
        /// Viewport/Content. If a node is renamed in the prefab, Find returns null and the
        /// GetComponent call in Start throws.
        /// </summary>
        private UnityEngine.UI.Text m_SafeModeText;
        private UnityEngine.UI.Text m_AutoAimText;
        private UnityEngine.UI.Text m_AutoFollowText;
        private UnityEngine.UI.Text m_MarkerText;
        /// <summary>
        /// Holds the last detection type pushed by the service, not the last one requested. It
        /// starts as the unknown value, so the first click of any mode button requests that mode
        /// rather than None.
        /// </summary>
        private BRIRERELDetectionType m_DetectionType = BRIRERELDetectionType.BRIRERELDetectionTypeUnknonw;

        public override string GetName()
        {
            return "导航";
        }

        void Start()
        {
            m_SafeModeText = transform.Find("Viewport/Content/VisionSafeModeNode/Button/Text").GetComponent<UnityEngine.UI.Text>();
            m_AutoAimText = transform.Find("Viewport/Content/VisionAutoAimNode/Button/Text").GetComponent<UnityEngine.UI.Text>();
            m_AutoFollowText = transform.Find("Viewport/Content/VisionAutoFollowNode/Button/Text").GetComponent<UnityEngine.UI.Text>();
            m_MarkerText = transform.Find("Viewport/Content/VisionMarkerNode/Button/Text").GetComponent<UnityEngine.UI.Text>();

            // The labels stay OFF until the first push arrives on the detection-enable key.
            m_SafeModeText.text = "OFF";
            m_AutoAimText.text = "OFF";
            m_AutoFollowText.text = "OFF";
            m_MarkerText.text = "OFF";

            // The local holds the key to subscribe to and is reused for the second subscription
            // below.
            BRIRERELKeys iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus;
            System.Action<BRIRERELResult> listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELVisionRunningStatusParamValue value = result.Value as BRIRERELVisionRunningStatusParamValue;
                    Debuger.Log("log_ver1.0", "Vision: Recv Detection info: " + value.Rects.Count);
                    // Only the first rectangle is written out; the guard skips it when a push
                    // carries no rectangles.
                    if (value.Rects.Count > 0)
                        Debuger.Log("log_ver1.0", "Vision: Recv {" + value.Rects[0].X + ", " + value.Rects[0].Y + ", " + value.Rects[0].Width + ", " + value.Rects[0].Height + "}");
                }
            };
            // Passing this as the owner ties the subscription to this component, and OnDestroy
            // hands the same object to StopListening.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);

            iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELVisionDetectionEnable;
            listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELDetectionEnableParamValue value = result.Value as BRIRERELDetectionEnableParamValue;

                    // Recording the type here is what lets the mode buttons toggle, since each
                    // click compares against this value to choose between its mode and None.
                    m_DetectionType = value.type;

                    // Exactly one label reads ON for the four handled types. None, the unknown
                    // value or any other type falls to default and clears all four.
                    switch (value.type)
                    {
                        case BRIRERELDetectionType.BRIRERELDetectionTypeSafe:       // 安全避障
                            m_SafeModeText.text = "ON";
                            m_AutoAimText.text = "OFF";
                            m_AutoFollowText.text = "OFF";
                            m_MarkerText.text = "OFF";
                            break;
                        case BRIRERELDetectionType.BRIRERELDetectionTypeAim:        // 选择打击 
                            m_SafeModeText.text = "OFF";
                            m_AutoAimText.text = "ON";
                            m_AutoFollowText.text = "OFF";
                            m_MarkerText.text = "OFF";
                            break;
                        case BRIRERELDetectionType.BRIRERELDetectionTypeTracking:   // 目标识别
                            m_SafeModeText.text = "OFF";
                            m_AutoAimText.text = "OFF";
                            m_AutoFollowText.text = "ON";
                            m_MarkerText.text = "OFF";
                            break;
                        case BRIRERELDetectionType.BRIRERELDetectionTypeMarker:     // marker 检测
                            m_SafeModeText.text = "OFF";
                            m_AutoAimText.text = "OFF";
                            m_AutoFollowText.text = "OFF";
                            m_MarkerText.text = "ON";
                            break;
                        default:
                            m_SafeModeText.text = "OFF";
                            m_AutoAimText.text = "OFF";
                            m_AutoFollowText.text = "OFF";
                            m_MarkerText.text = "OFF";
                            break;
                    }
                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);
        }

        void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        #region UI Events
        /// <summary>
        /// On true it instantiates the ViewDrawRect prefab from Resources under the EffectScreen
        /// singleton's transform. It refuses when there is no EffectScreen, or when a ViewDrawRect
        /// already exists, so a second overlay is not created. On false it destroys the existing
        /// overlay's GameObject, or only logs when there is none.
        /// </summary>
        public void OnSwitchVisionDebug(bool value)
        {
            if (value)
            {
                if (Base.TOOL.U3DSingleton<UI.EffectScreen>.Instance == null)
                {
                    Debuger.Log("log_ver1.0", "FPV not exist!");
                    return;
                }

                if (Base.TOOL.U3DSingleton<ViewDrawRect>.Instance != null)
                {
                    Debuger.Log("log_ver1.0", "DrawRect exist!");
                    return;
                }

                Object.Instantiate(Resources.Load("ViewDrawRect"), Base.TOOL.U3DSingleton<UI.EffectScreen>.Instance.transform);
                return;
            }

            if (Base.TOOL.U3DSingleton<ViewDrawRect>.Instance == null)
            {
                Debuger.Log("log_ver1.0", "DrawRect not exist!");
                return;
            }

            Destroy(Base.TOOL.U3DSingleton<ViewDrawRect>.Instance.gameObject);
        }

        public void OnPreciseStrikeSelectionChanged(bool value)
        {

        }

        /// <summary>
        /// The four mode buttons share this toggle. Example: with Safe recorded, a click sends
        /// None; with Aim recorded, a click sends Safe and leaves the switch to the service.
        /// </summary>
        public void OnSafeModeButtonClicked()
        {
            var param = new BRIRERELDetectionEnableParamValue();
            param.type = BRIRERELDetectionType.BRIRERELDetectionTypeSafe;

            if (m_DetectionType == BRIRERELDetectionType.BRIRERELDetectionTypeSafe)
            {
                param.type = BRIRERELDetectionType.BRIRERELDetectionTypeNone;
            }

            // The callback only logs. m_DetectionType and the labels are not touched here; they
            // update when the service pushes the new value on the listened key.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, param, delegate (BRIRERELResult result)
            {
                if(result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnSafeModeButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnSafeModeButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Same toggle as the safe-mode button, for the Aim type.
        /// </summary>
        public void OnAutoAimButtonClicked()
        {
            var param = new BRIRERELDetectionEnableParamValue();
            param.type = BRIRERELDetectionType.BRIRERELDetectionTypeAim;
            if(m_DetectionType == BRIRERELDetectionType.BRIRERELDetectionTypeAim)
            {
                param.type = BRIRERELDetectionType.BRIRERELDetectionTypeNone;
            }

            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, param, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAutoAimButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAutoAimButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Same toggle as the safe-mode button, for the Tracking type.
        /// </summary>
        public void OnAutoFollowButtonClicked()
        {
            var param = new BRIRERELDetectionEnableParamValue();
            param.type = BRIRERELDetectionType.BRIRERELDetectionTypeTracking;

            if (m_DetectionType == BRIRERELDetectionType.BRIRERELDetectionTypeTracking)
            {
                param.type = BRIRERELDetectionType.BRIRERELDetectionTypeNone;
            }

            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, param, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAutoFollowClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAutoFollowClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Sends the user-confirm action with the Aim type cast to long as its argument. It does
        /// not check m_DetectionType, so it is sent whatever mode is current.
        /// </summary>
        public void OnAimConfirmButtonClicked()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELVisionUserConfirm, (long)BRIRERELDetectionType.BRIRERELDetectionTypeAim, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAimConfirmButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnAimConfirmButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Same confirm action as the aim button, with the Tracking type as its argument.
        /// </summary>
        public void OnTrackingConfirmButtonClicked()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELVisionUserConfirm, (long)BRIRERELDetectionType.BRIRERELDetectionTypeTracking, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnTrackingConfirmButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnTrackingConfirmButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Sends a fixed rectangle, with 0.4 for each of X, Y, Width and Height, on the user
        /// tracking rect key. None of these values comes from user input.
        /// </summary>
        public void OnTrackingRectButtonClicked()
        {
            var param = new BRIRERELTrackingRectParamValue();
            param.X = 0.4f;
            param.Y = 0.4f;
            param.Width = 0.4f;
            param.Height = 0.4f;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionUserTrackingRect, param, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnTrackingRectButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnTrackingRectButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        /// <summary>
        /// Same toggle as the safe-mode button, for the Marker type.
        /// </summary>
        public void OnMarkerButtonClicked()
        {
            var param = new BRIRERELDetectionEnableParamValue();
            param.type = BRIRERELDetectionType.BRIRERELDetectionTypeMarker;
            if (m_DetectionType == BRIRERELDetectionType.BRIRERELDetectionTypeMarker)
            {
                param.type = BRIRERELDetectionType.BRIRERELDetectionTypeNone;
            }

            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, param, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "Vision: OnMarkerButtonClicked Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "Vision: OnMarkerButtonClicked Failed " + result.ErrorDesc);
                }
            });
        }

        #endregion
    }
}
