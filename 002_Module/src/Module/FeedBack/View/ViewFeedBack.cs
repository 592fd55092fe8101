/*
 * Shows a feedback web page inside FeedBackWebView and hides the main 3D camera while it is open.
 * It listens for web-page events (go home, login expired, connect car), logic state changes, and
 * other UI views opening or closing. Events that leave the screen hide the web view and then send
 * a close event for MT_FeedBack itself. When one of seven listed overlay modules opens, it shows
 * MaskBg, pushes the web view's visibility and hides the web view. Closing pops that value and
 * restores it, so nested overlays restore in reverse order. OnDestroy unregisters every handler
 * and restores the camera and the resident toast.
 */
using Base.AppService;
using Base.CONTROL;
using Base.TOOL;
using COMMON;
using DG.Tweening;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using Module.LAB.Virtual;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Virtual;

namespace Module.FeedBack.View
{
    public class ViewFeedBack : UIView
    {
        const string LogTag = "ViewFeedBack";

        Camera mMainCamera;
        void Awake()
        {
            EventMachine.Register(VirtualControlEvent.GoHome, OnGoHome);
            EventMachine.Register(VirtualControlEvent.loginExpired, OnLoginExpired);//token失效
            EventMachine.Register(VirtualControlEvent.GoConnectCar, OnWebPageOpenRMConnection);
            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);

            U3DSingleton<VirtualControlManager>.Instance.LoadWebPageWithType(WebPageType.FeedbackPage,
                     0, 0, 0, 0, transform.Find("FeedBackWebView").GetComponent<RectTransform>());
            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(true);

            // Resident toast messages are hidden for the life of this view; OnDestroy passes false
            // to undo this.
            Toast.HideResidentMessage(true);
            // Camera.allCameras lists only enabled cameras. If the main camera is already
            // disabled, mMainCamera stays null and OnDestroy leaves every camera alone. Only the
            // first camera named exactly "Main Camera" is affected.
            Camera[] allCameras = Camera.allCameras;
            foreach (Camera cam in allCameras)
            {
                if (cam.name == "Main Camera")
                {
                    mMainCamera = cam;
                    mMainCamera.gameObject.SetActive(false);
                    break;
                }
            }
        }
        private void OnDestroy()
        {
            EventMachine.Unregister(VirtualControlEvent.GoHome, OnGoHome);
            EventMachine.Unregister(VirtualControlEvent.loginExpired, OnLoginExpired);
            EventMachine.Unregister(VirtualControlEvent.GoConnectCar, OnWebPageOpenRMConnection);
            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
            Toast.HideResidentMessage(false);
            if (mMainCamera != null)
            {
                mMainCamera.gameObject.SetActive(true);
            }
        }
        void Start()
        {
            // The image turns 360 degrees each second, looping without end. FastBeyond360 makes it
            // rotate a full turn instead of taking the shortest path back to its start.
            transform.Find("FeedBackWebView/Image").
                DORotate(Vector3.forward * 360, 1f, RotateMode.FastBeyond360).SetLoops(-1);
        }

        // Update is called once per frame
        void Update()
        {
        }
        private void OnGoHome(params object[] args)
        {
            // The web view is hidden before the close event is sent. The same order is used in
            // OnLoginExpired and OnLogicStateChange.
            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(false);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_FeedBack);
        }
        /// <summary>
        /// Holds one saved web-view visibility for each overlay-open event not yet matched by a
        /// close.
        /// </summary>
        Stack<bool> webviewStstusStack = new Stack<bool>();
        private void OnWebPageOpenRMConnection(params object[] args)
        {
            Debuger.Log(LogTag, "网页上的连接按钮被点击");
            // Only the connection view is opened here. The feedback view stays open, and
            // OnUIViewOpen then handles MT_RMConnection.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }
        /// <summary>
        /// token失效
        /// </summary>
        /// <param name="args"></param>
        private void OnLoginExpired(params object[] args)
        {
            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(false);
            // Stored account models are cleared before the token-invalid event is broadcast and
            // the view closes.
            Singleton<AccountManager>.Instance.DeleteModelsInFileAndMemory();
            EventMachine.SendEvent(CommonEventID.Event_Logic_TokenInvalid);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_FeedBack);
        }

        private void OnLogicStateChange(params object[] args)
        {
            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(false);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_FeedBack);
        }
        /// <summary>
        /// 其他模块或UI事件通知UI
        /// </summary>
        /// <param name="args"></param>
        private void OnUIViewOpen(params object[] args)
        {
            ModuleType moduletype = (ModuleType)args[0];
            Debuger.Log(LogTag, "OnUIViewOpen，moduletype:" + moduletype);
            switch (moduletype)
            {
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_DeviceActivation:
                case ModuleType.MT_Tutorial:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_FirmwareUpgrade:
                case ModuleType.MT_MotorAddress:
                case ModuleType.MT_GamePadStatus:
                    {
                        transform.Find("MaskBg").gameObject.SetActive(true);
                        // Example: with the web view visible, RMConnection opens, so true is
                        // pushed and the web view is hidden. Then InfoShow opens and false is
                        // pushed. When InfoShow closes, false is popped, the web view stays
                        // hidden, and the mask stays because one entry remains. When RMConnection
                        // closes, true is popped, the web view shows again and the mask is hidden.
                        bool status = U3DSingleton<VirtualControlManager>.Instance.GetVisbility();
                        webviewStstusStack.Push(status);
                        if (status)
                        {
                            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 其他模块或UI事件通知UI
        /// </summary>
        /// <param name="args"></param>
        private void OnUIViewClose(params object[] args)
        {
            ModuleType moduletype = (ModuleType)args[0];
            Debuger.Log(LogTag, "OnUIViewClose，moduletype:" + moduletype);
            switch (moduletype)
            {
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_DeviceActivation:
                case ModuleType.MT_Tutorial:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_FirmwareUpgrade:
                case ModuleType.MT_MotorAddress:
                case ModuleType.MT_GamePadStatus:
                    {
                        // A close with no saved entry leaves the web view unchanged and only hides
                        // the mask.
                        if (webviewStstusStack.Count > 0)
                        {
                            bool status = webviewStstusStack.Pop();
                            U3DSingleton<VirtualControlManager>.Instance.SetVisibility(status);
                        }
                        if (webviewStstusStack.Count <= 0)
                        {
                            transform.Find("MaskBg").gameObject.SetActive(false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
