/*
 * Lays out the lab coding screen as a web page beside a status panel, an FPV (camera view) panel
 * and an FPV button, and switches it between three layouts: web page full screen, a split layout
 * with the side panels at the right, and FPV full screen. Awake measures the canvas and builds the
 * right-hand panels from prefabs. Enabling registers the event handlers that drive the layout, and
 * disabling removes them. Two flags, isWebPageFullScreen and isFPVFullScreen, are shared by
 * animated and instant setters, and each setter also pushes margins to VirtualControlManager. A
 * stack records webview visibility while overlay views are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Base.TOOL;
using COMMON;
using DG.Tweening;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using Module.LAB.Virtual;
using UnityEngine;
using UnityEngine.UI;
using Virtual;

namespace Module.LAB.View
{
    public class ModuleBaseView : MonoBehaviour
    {
        /// <summary>
        /// Left-hand container for the web page; its anchored X and width are what the layout
        /// methods move and resize.
        /// </summary>
        private GameObject webPage;
        /// <summary>
        /// Starts true, so the first layout is web page full screen; the Direct setters refuse to
        /// make both this flag and isFPVFullScreen true, but the animated methods check only their
        /// own flag.
        /// </summary>
        private bool isWebPageFullScreen = true;
        private LABFPVPanel labFPVPanel;
        private StatusPanel statusPanel;
        private GameObject fpvButton;
        private UI.WinButtonClick fpvPCButton;
        private Sprite fpvButtonMaxSprite;
        private Sprite fpvButtonMinSprite;
        private bool isFPVFullScreen;
        /// <summary>
        /// Set in Awake from the screen aspect; in the code shown it is only logged.
        /// </summary>
        private bool matchWidthOrHeight; // true:width  false:height

        /// <summary>
        /// Size of UIViewRoot in canvas units, read once in Awake; each full-screen size and margin
        /// below is computed from it.
        /// </summary>
        private Vector2 ScreenSizeDelta;
        private Vector2 FPVFullScreenSize;
        /// <summary>
        /// Read from LabFPVPanelRoot before any tween touches it, so it is the design-time size
        /// that collapsing FPV returns to.
        /// </summary>
        private Vector2 FPVMinSize;
        /// <summary>
        /// Canvas-unit width kept free on the right for the side panels in the split layout; Awake
        /// sets it.
        /// </summary>
        private int defaultWebPageRightMargin;

        /// <summary>
        /// One entry per open overlay view, holding whether the webview was visible just before
        /// that view opened, so nested overlays restore in reverse order.
        /// </summary>
        private Stack<bool> webviewStstusStack = new Stack<bool>();
        private float AnimTime = 0.3f; //在网页不被dialog覆盖期间，动画时间不能太长了，不然loading时间会超过网页缓慢加载的表现

        protected virtual void Awake()
        {
            var UIRect = GameObject.Find("UIViewRoot").GetComponent<RectTransform>();
            ScreenSizeDelta = UIRect.sizeDelta;
            FPVFullScreenSize = COMMON.Common.GetFPVSize();
            // This root is read before the FPV prefab is instantiated into it, so FPVMinSize is
            // the root's own size and not one changed by a later tween.
            var rect = transform.Find("LabWorkPanel/CodePage/Right/LabFPVPanelRoot").GetComponent<RectTransform>();
            FPVMinSize = rect.sizeDelta;
            Debuger.Log("log_ver1.0","lab----->ScreenSizeDelta:" + ScreenSizeDelta + "  FPVFullScreenSize:" + FPVFullScreenSize + "    FPVMinSize" + FPVMinSize);


            webPage = transform.Find("LabWorkPanel/CodePage/Left/webpage").gameObject;
            // The web page starts at the full canvas size, matching the initial
            // isWebPageFullScreen = true.
            webPage.GetComponent<RectTransform>().sizeDelta = ScreenSizeDelta;

            // 1024/576 is about 1.778, the 16:9 aspect ratio.
            const float k786x442 = 1024.0f / 576.0f;
            // Worked example: a 2340x1080 screen gives 2.17 > 1.778, so the wide branch runs; a
            // 1024x768 screen gives 1.33 and takes the narrow branch.
            if (Screen.width * 1.0f / Screen.height > k786x442) //宽屏手机（宽/高>1024/576）
            {
                matchWidthOrHeight = false; 
                // On wide screens the margin follows height: with ScreenSizeDelta.y = 576 it is
                // (int)(0.7 * 576) = (int)403.2 = 403.
                defaultWebPageRightMargin = (int)(0.7f * ScreenSizeDelta.y);

            }
            else //窄屏手机（宽/高<=1024/576）
            {
                matchWidthOrHeight = true;
                // On narrow screens it follows width: with ScreenSizeDelta.x = 1024 it is
                // (int)(0.39375 * 1024) = 403, the same value as the wide branch gives at a
                // 1024x576 canvas.
                defaultWebPageRightMargin = (int)(0.39375f * ScreenSizeDelta.x);

            }
            Debuger.Log("log_ver1.0", "ModuleBaseView:GlobeValue.NotchHeight:" + GlobeValue.NotchHeight);
            Debuger.Log("log_ver1.0", "ModuleBaseView:ScreenSizeDelta:" + ScreenSizeDelta);
            Debuger.Log("log_ver1.0", "ModuleBaseView:Screen.width:" + Screen.width + " , Screen.height:" +Screen.height);
            Debuger.Log("log_ver1.0", "ModuleBaseView:matchWidthOrHeight:" + matchWidthOrHeight + " , defaultWebPageRightMargin:" + defaultWebPageRightMargin);

            var labFpvPanel = Resources.Load<GameObject>("LabFPVPanel");
            // The instances are parented under fixed roots, and the layout methods later move and
            // resize those roots (transform.parent), not the instances.
            labFPVPanel = Instantiate(labFpvPanel, transform.Find("LabWorkPanel/CodePage/Right/LabFPVPanelRoot")).GetComponent<LABFPVPanel>();
            labFPVPanel.transform.localScale = Vector3.one;
            var statusPanelPrefab = Resources.Load<GameObject>("StatusPanel");
            statusPanel = Instantiate(statusPanelPrefab, transform.Find("LabWorkPanel/CodePage/Right/StatusPanelRoot")).GetComponent<StatusPanel>();
            statusPanel.transform.localScale = Vector3.one;
            var fpvButtonPrefab = Resources.Load<GameObject>("FPVButton");
            fpvButton = Instantiate(fpvButtonPrefab, transform.Find("LabWorkPanel/CodePage/Right/FPVButtonRoot"));
            fpvButton.transform.localScale = Vector3.one;
            // Clicking the FPV button toggles the animated FPV full-screen layout.
            fpvButton.GetComponent<Button>().onClick.AddListener(OnFPVScreenExpandButtonClick);

            fpvButtonMaxSprite = Resources.Load<Sprite>("UIs/ic-lab-fullscreen-nor");
            fpvButtonMinSprite = Resources.Load<Sprite>("UIs/ic-lab-fullscreen-quit");


            fpvPCButton = fpvButton.GetComponent<UI.WinButtonClick>();
            // The PC click component starts disabled and is enabled only while FPV is full screen
            // through the animated path.
            SetPCButtonActive(false);

        }

        protected virtual void OnEnable()
        {

            // The web page sends these events; each registration is matched by an Unregister in
            // OnDisable, so a disabled view does not react to them.
            EventMachine.Register(VirtualControlEvent.GoHome, OnWebPageGoHome);
            EventMachine.Register(VirtualControlEvent.toggleWebPageFullScreen, OnToggleWebPageFullScreen);
            EventMachine.Register(VirtualControlEvent.GoConnectCar, OnWebPageOpenRMConnection);
            EventMachine.Register(VirtualControlEvent.RunBlock, OnCodeWebPageRunBlock);
            EventMachine.Register(VirtualControlEvent.Stop, OnCodeWebPageStopBlock);

            // The open and close notifications drive the overlay mask and the webview visibility
            // stack.
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);
            // Toasts are routed to the webview while this view is enabled, and OnDisable clears
            // the action again.
            Toast.ToastAction = VirtualControlManager.Instance.WebToast;

            // Each enable restores the web-page-full-screen layout and flags, matching the sizes
            // set in Awake.
            SetFPVFullScreenDirect(false);
            // On the first enable both flags already hold these values, so both Direct calls
            // return at their equality checks, and the two assignments below are what keep the
            // flags consistent.
            SetWebPageFullScreenDirect(true);
            isFPVFullScreen = false;
            isWebPageFullScreen = true;


        }

        protected void Start()
        {

        }

        // Update is called once per frame
        protected void Update()
        {

        }

        protected virtual void OnDisable()
        {
            EventMachine.Unregister(VirtualControlEvent.GoHome, OnWebPageGoHome);
            EventMachine.Unregister(VirtualControlEvent.toggleWebPageFullScreen, OnToggleWebPageFullScreen);
            EventMachine.Unregister(VirtualControlEvent.GoConnectCar, OnWebPageOpenRMConnection);
            EventMachine.Unregister(VirtualControlEvent.RunBlock, OnCodeWebPageRunBlock);
            EventMachine.Unregister(VirtualControlEvent.Stop, OnCodeWebPageStopBlock);

            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
            Toast.ToastAction = null;

        }

        protected virtual void OnDestroy()
        {
        }

        #region button event

        /// <summary>
        /// Toggles FPV full screen with animation; the state change happens in
        /// PlayFPVFullScreenAnim, which also ignores a request equal to the current state.
        /// </summary>
        private void OnFPVScreenExpandButtonClick()
        {
            if (isFPVFullScreen)
            {
                PlayFPVFullScreenAnim(false);
            }
            else
            {
                PlayFPVFullScreenAnim(true);
            }
        }

        private void OnWebPageExpandButtonClick()
        {
            if (isWebPageFullScreen)
            {
                PlayWebPageFullScreenAnim(false);
            }
            else
            {
                PlayWebPageFullScreenAnim(true);
            }
        }

        /// <summary>
        /// Snaps the web page back to full screen with no animation, then checks again after a
        /// short delay.
        /// </summary>
        protected virtual void OnWebPageBackButtonClick()
        {
            if (!isWebPageFullScreen)
            {
                Debuger.Log("log_ver1.0", "OnWebPageBackButtonClick PlayAnim1");
                SetWebPageFullScreenDirect(true);
            }

            // The delayed check runs even when the page was already full screen.
            StartCoroutine(ICheckFullScreenLegal());
        }

        IEnumerator ICheckFullScreenLegal()
        {
            // Waits 0.1 s of scaled time; if the flag is false by then, for example because a
            // toggle event arrived in between, the page is snapped back to full screen again.
            yield return new WaitForSeconds(0.1f);
            if (!isWebPageFullScreen)
            {
                Debuger.Log("log_ver1.0", "OnWebPageBackButtonClick PlayAnim2");
                SetWebPageFullScreenDirect(true);
            }
        }



        #endregion



        private void OnCodeWebPageRunBlock(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->开始运行代码");
        }

        private void OnCodeWebPageStopBlock(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->停止运行代码");
        }

        /// <summary>
        /// Deactivating this object makes Unity call OnDisable, which unregisters every handler and
        /// clears Toast.ToastAction.
        /// </summary>
        private void OnWebPageGoHome(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->网页上隐藏按钮被点击,返回到u3d");
            VirtualControlManager.Instance.SetVisibility(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The web page's full-screen button goes through the same animated toggle as a local
        /// click.
        /// </summary>
        private void OnToggleWebPageFullScreen(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->网页上的全屏按钮被点击");
            OnWebPageExpandButtonClick();
        }

        private void OnWebPageOpenRMConnection(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->网页上的连接按钮被点击");
            // This class is itself registered for Event_UIView_Open, so opening the connection
            // view also passes through OnUIViewOpen and records webview visibility.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }

        private void OnUIViewOpen(params object[] args)
        {
            // args[0] must be a ModuleType; calling with no arguments throws
            // IndexOutOfRangeException, and any other type throws InvalidCastException.
            ModuleType moduleType = (ModuleType)args[0];
            Debuger.Log("log_ver1.0", "lab----->OnUIViewOpen，moduletype:" + moduleType);
            switch (moduleType)
            {
                //webview的view
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_DeviceActivation:
                case ModuleType.MT_Tutorial:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_FirmwareUpgrade:
                case ModuleType.MT_MotorAddress:
                case ModuleType.MT_GamePadStatus:

                    // Each listed view shows the mask and pushes the current visibility, even when
                    // the webview is already hidden, so that every close has an entry to pop.
                    transform.Find("MaskBg").gameObject.SetActive(true);
                    bool isVisiable = Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.GetVisbility();
                    webviewStstusStack.Push(isVisiable);
                    if (isVisiable)
                    {
                        // The webview is hidden only if it was visible, but the push above happens
                        // either way.
                        Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetVisibility(false);
                    }
                    break;
                default:
                    break;
            }

        }

        private void OnUIViewClose(params object[] args)
        {
            // Trace: open RMConnection while the webview is visible (push true, hide), then open
            // Tutorial (push false); closing Tutorial pops false and keeps it hidden, and closing
            // RMConnection pops true, shows it, and the stack is now empty.
            ModuleType moduleType = (ModuleType)args[0];
            Debuger.Log("log_ver1.0", "lab----->OnUIViewClose，moduletype:" + moduleType);

            switch (moduleType)
            {
                //webview的view
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_DeviceActivation:
                case ModuleType.MT_Tutorial:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_FirmwareUpgrade:
                case ModuleType.MT_MotorAddress:
                case ModuleType.MT_GamePadStatus:
                    // A close with no matching open finds an empty stack, so visibility is left
                    // unchanged.
                    if (webviewStstusStack.Count > 0)
                    {
                        bool isVisiable = webviewStstusStack.Pop();
                        Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetVisibility(isVisiable);
                    }
                    // The mask goes away only when the last recorded overlay has closed, or when
                    // the stack was already empty.
                    if (webviewStstusStack.Count <= 0)
                    {
                        transform.Find("MaskBg").gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }





        // 点击全屏的按钮时
        private void PlayFPVFullScreenAnim(bool isFullScreen)
        {
            // Every tween here runs for AnimTime; the flag is set at once, while margins and the
            // waiting overlay are settled in the web page tween's OnComplete.
            Debuger.Log("log_ver1.0", "PlayFPVFullScreenAnim: " + isFullScreen);
            if (isFullScreen == this.isFPVFullScreen)
            {
                Debug.LogError("lab----->重复播放动画");
                return;
            }

            this.isFPVFullScreen = isFullScreen;
            //如果改为播放动画


            if (isFPVFullScreen)
            {
                // The animating flag and the waiting overlay stay on until the web page slide
                // completes, where both are cleared.
                Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(true, 3);
                COMMON.Waitting.ShowWaitting();
                
                //其他的两个view淡出
                statusPanel.GetComponent<CanvasGroup>().DOFade(0, AnimTime);

                //全屏的背景view，放大
                labFPVPanel.transform.parent.GetComponent<RectTransform>().DOSizeDelta(ScreenSizeDelta, AnimTime);

                // Anchoring the FPV root at zero and sizing it to ScreenSizeDelta makes it fill
                // the canvas.
                labFPVPanel.transform.parent.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, AnimTime);
                ((RectTransform)labFPVPanel.transform.Find("FPVScreen")).DOSizeDelta(FPVFullScreenSize, AnimTime);

                //全屏按钮的变化
                Sequence mySequence = DOTween.Sequence();
                // The button fades out over AnimTime/2 (0.15 s), swaps to the exit sprite at 0.15
                // s, then fades back in over the second half.
                var tempTweener = fpvButton.GetComponent<Image>().DOFade(0, AnimTime / 2);
                mySequence.Append(tempTweener);
                mySequence.InsertCallback(AnimTime / 2, () =>
                 {
                     fpvButton.GetComponent<Image>().sprite = fpvButtonMinSprite;
                 });
                var tempTweener2 = fpvButton.GetComponent<Image>().DOFade(1, AnimTime / 2);
                mySequence.Append(tempTweener2);

                // moveDelta comes from Screen.width in pixels. Example: with margin 403,
                // ScreenSizeDelta.x 1024 and Screen.width 2340, moveDelta is 780, so the page
                // slides to X = 403 - 1024 - 780 = -1401.
                int moveDelta = Screen.width / 3;
                //网页背景view的动画，并且一切都结束时进行网页动画和图像动画
                var tweener = webPage.GetComponent<RectTransform>().DOAnchorPosX(defaultWebPageRightMargin - ScreenSizeDelta.x - moveDelta, AnimTime).OnComplete(() =>
                 {
                     Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(false,0);
                     // With the same numbers the margins become (-1401, 0, 1804, 0), matching the
                     // page's new X; ModuleFPVExpand(true) is sent only after the slide finishes.
                     Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(defaultWebPageRightMargin - (int)ScreenSizeDelta.x - moveDelta, 0, (int)ScreenSizeDelta.x + moveDelta, 0);
                     EventMachine.SendEvent(LABEventID.ModuleFPVExpand, true);
                     COMMON.Waitting.CloseWitting();
                 });
                this.SetPCButtonActive(true);
            }
            else
            {
                // 网页拉到正常的位置 -》  状态小窗口拉回去 -》 FPV小窗口拉回去 -》 按钮换成放大的 -〉触发网页进行界面更新并显示网页


                Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(true, 4);
                // When collapsing, ModuleFPVExpand(false) is sent before the tweens start, not at
                // completion as when expanding.
                EventMachine.SendEvent(LABEventID.ModuleFPVExpand, false);
                COMMON.Waitting.ShowWaitting();
                //网页回到正常的位置 ，然后让着三个小的view
                statusPanel.GetComponent<CanvasGroup>().DOFade(1, AnimTime);

                labFPVPanel.transform.parent.GetComponent<RectTransform>().DOSizeDelta(FPVMinSize, AnimTime);

                // The notch height is added to the 28-unit inset, so the panel stays clear of the
                // notch.
                labFPVPanel.transform.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2((-28 - GlobeValue.NotchHeight), -28), AnimTime);
                ((RectTransform)labFPVPanel.transform.Find("FPVScreen")).DOSizeDelta(FPVMinSize, AnimTime);

                //全屏按钮的变化
                Sequence mySequence = DOTween.Sequence();
                var tempTweener = fpvButton.GetComponent<Image>().DOFade(0, AnimTime / 2);
                mySequence.Append(tempTweener);
                mySequence.InsertCallback(AnimTime / 2, () =>
                {
                    fpvButton.GetComponent<Image>().sprite = fpvButtonMaxSprite;
                });
                var tempTweener2 = fpvButton.GetComponent<Image>().DOFade(1, AnimTime / 2);
                mySequence.Append(tempTweener2);

                //网页背景view的动画，并且一切都结束时进行网页动画和图像动画
                var tweener = webPage.GetComponent<RectTransform>().DOAnchorPosX(0, AnimTime).OnComplete(() =>
                {

                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(false,0);
                    // The right margin includes the notch height, matching the panel inset above.
                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(0, 0, defaultWebPageRightMargin + GlobeValue.NotchHeight, 0);
                    COMMON.Waitting.CloseWitting();
                });
                // Disabling the PC click component happens at once, before the collapse tweens
                // finish.
                this.SetPCButtonActive(false);
            }
        }

        //点击左上角放大网页的按钮
        private void PlayWebPageFullScreenAnim(bool isFullScreen)
        {
            // Moves the side panel roots and resizes the web page; the web page tween's OnComplete
            // sets the final margins and closes the waiting overlay.
            Debuger.Log("log_ver1.0", "PlayWebPageFullScreenAnim: " + isFullScreen);
            if (isFullScreen == this.isWebPageFullScreen)
            {
                Debug.LogError("lab----->重复播放动画");
                return;
            }

            this.isWebPageFullScreen = isFullScreen;
            //如果改为播放动画
            if (isWebPageFullScreen)
            {
                // Each path passes its own code with the animating flag, and every OnComplete
                // resets it to (false, 0).
                Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(true, 1);
                COMMON.Waitting.ShowWaitting();
                //网页回到正常的位置 ，然后让着三个小的view
                ((RectTransform)statusPanel.transform.parent).DOAnchorPosX(1024 - 298, AnimTime);
                ((RectTransform)labFPVPanel.transform.parent).DOAnchorPosX(1024 - 298, AnimTime);
                ((RectTransform)fpvButton.transform.parent).DOAnchorPosX(1024 - 326, AnimTime);


                // Full width with zero margins; ModuleWebPageExpand(true) fires only after the
                // resize completes.
                webPage.GetComponent<RectTransform>().DOSizeDelta(new Vector2(ScreenSizeDelta.x * 1f, ScreenSizeDelta.y), AnimTime).OnComplete(() =>
                {
                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(false,0);
                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(0, 0, 0, 0);
                    EventMachine.SendEvent(LABEventID.ModuleWebPageExpand, true);
                    COMMON.Waitting.CloseWitting();

                });
            }
            else
            {
                // 网页拉到正常的位置 -》  状态小窗口拉回去 -》 FPV小窗口拉回去 -》 按钮换成放大的 -〉触发网页进行界面更新并显示网页
                 Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(true, 2);
                // As with the FPV collapse, the shrink event is sent before the tweens start.
                EventMachine.SendEvent(LABEventID.ModuleWebPageExpand, false);

                // Side roots move to X = -26 - NotchHeight (button -54 - NotchHeight), and the
                // page shrinks to ScreenSizeDelta.x - margin - NotchHeight; with 1024, 403 and a
                // notch of 0 it is 621 wide.
                COMMON.Waitting.ShowWaitting();
                //网页回到正常的位置 ，然后让着三个小的view
                ((RectTransform)statusPanel.transform.parent).DOAnchorPosX(-26 - GlobeValue.NotchHeight, AnimTime);
                ((RectTransform)labFPVPanel.transform.parent).DOAnchorPosX(-26 - GlobeValue.NotchHeight, AnimTime);
                ((RectTransform)fpvButton.transform.parent).DOAnchorPosX(-54 - GlobeValue.NotchHeight, AnimTime);
                webPage.GetComponent<RectTransform>().DOSizeDelta(new Vector2(ScreenSizeDelta.x - defaultWebPageRightMargin - GlobeValue.NotchHeight, ScreenSizeDelta.y), AnimTime).OnComplete(() =>
                {

                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetWebviewAnimating(false,0);
                    Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(0, 0, defaultWebPageRightMargin + GlobeValue.NotchHeight, 0);
                    COMMON.Waitting.CloseWitting();
                });
            }
        }

        //切换fpv窗口的大小 不做动画了
        protected void SetFPVFullScreenDirect(bool isFullScreen)
        {
            // Applies the FPV layout at once; used where animation is not wanted, such as in
            // OnEnable.
            Debuger.Log("log_ver1.0", "SetFPVFullScreenDirect: " + isFullScreen);

            if (isFPVFullScreen == isFullScreen)
            {
                Debuger.Log("log_ver1.0", "lab----->SetFPVFullScreenDirect equal");
                return;
            }
            // FPV full screen is refused while the web page is full screen, so the caller must
            // exit web page full screen first.
            if (isFullScreen && isWebPageFullScreen)
            {
                Debug.LogError("lab----->网页全屏的情况下，fpv无法全屏");
                return;
            }

            this.isFPVFullScreen = isFullScreen;


            // Tweens on these roots are killed without completing, so a half-finished move cannot
            // overwrite the values set below.
            statusPanel.transform.parent.GetComponent<RectTransform>().DOKill(false);
            labFPVPanel.transform.parent.GetComponent<RectTransform>().DOKill(false);
            fpvButton.transform.parent.GetComponent<RectTransform>().DOKill(false);
            // The web page tween is completed, not dropped, so its OnComplete still runs: it
            // clears the animating flag, sets margins and closes the waiting overlay before the
            // snap.
            webPage.GetComponent<RectTransform>().DOKill(true);

            if (isFPVFullScreen)
            {
                //其他的都直接消失
                statusPanel.GetComponent<CanvasGroup>().alpha = (0);

                labFPVPanel.transform.parent.GetComponent<RectTransform>().sizeDelta = ScreenSizeDelta;

                labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                ((RectTransform)labFPVPanel.transform.Find("FPVScreen")).sizeDelta = FPVFullScreenSize;
                fpvButton.GetComponent<Image>().sprite = (fpvButtonMinSprite);
                // The page keeps its Y and moves to X = margin - ScreenSizeDelta.x, without the
                // Screen.width/3 shift that the animated path adds; no margins are sent here.
                webPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(defaultWebPageRightMargin - ScreenSizeDelta.x, webPage.GetComponent<RectTransform>().anchoredPosition.y);

                EventMachine.SendEvent(LABEventID.ModuleFPVExpand, true);
            }
            else
            {
                statusPanel.GetComponent<CanvasGroup>().alpha = (1);
                labFPVPanel.transform.parent.GetComponent<RectTransform>().sizeDelta = FPVMinSize;
                // The inset here does not include the notch height, unlike in the animated
                // collapse.
                labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-28, -28);
                ((RectTransform)labFPVPanel.transform.Find("FPVScreen")).sizeDelta = FPVMinSize;
                fpvButton.GetComponent<Image>().sprite = (fpvButtonMaxSprite);
                webPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, webPage.GetComponent<RectTransform>().anchoredPosition.y);
                EventMachine.SendEvent(LABEventID.ModuleFPVExpand, false);


            }
        }

        /// <summary>
        /// Snaps the web page layout and keeps only Y when moving the side roots; the same
        /// kill-then-assign order as in SetFPVFullScreenDirect applies.
        /// </summary>
        protected void SetWebPageFullScreenDirect(bool isFullScreen)
        {
            Debuger.Log("log_ver1.0", "SetWebPageFullScreenDirect: " + isFullScreen);

            if (isWebPageFullScreen == isFullScreen)
            {
                Debuger.Log("log_ver1.0", "lab----->SetWebPageFullScreenDirect equal");
                return;
            }
            // Web page full screen is refused while FPV is full screen.
            if (isFullScreen && isFPVFullScreen)
            {
                Debug.LogError("lab----->FPV全屏的情况下，网页无法全屏");
                return;
            }

            this.isWebPageFullScreen = isFullScreen;

            statusPanel.transform.parent.GetComponent<RectTransform>().DOKill(false);
            labFPVPanel.transform.parent.GetComponent<RectTransform>().DOKill(false);
            fpvButton.transform.parent.GetComponent<RectTransform>().DOKill(false);
            webPage.GetComponent<RectTransform>().DOKill(true);
            if (isWebPageFullScreen)
            {
                var old = statusPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                // X = 726 matches the target of the animated full-screen path, so both paths end
                // at the same place.
                statusPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1024 - 298, old.y);


                old = labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1024 - 298, old.y);


                old = fpvButton.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                fpvButton.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(1024 - 326, old.y);


                webPage.GetComponent<RectTransform>().sizeDelta = ScreenSizeDelta;
                Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(0, 0, 0, 0);
                // The event payload here is true when the page becomes full screen, as on the
                // animated path.
                EventMachine.SendEvent(LABEventID.ModuleWebPageExpand, true);
            }
            else
            {
                var old = statusPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                // The inset is -26 with no notch term and the width below has no notch term
                // either, unlike the animated shrink, which subtracts GlobeValue.NotchHeight.
                statusPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-26, old.y);


                old = labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                labFPVPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-26, old.y);


                old = fpvButton.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                fpvButton.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-54, old.y);

                webPage.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenSizeDelta.x - defaultWebPageRightMargin, ScreenSizeDelta.y);
                Base.TOOL.U3DSingleton<VirtualControlManager>.Instance.SetMargins(0, 0, defaultWebPageRightMargin, 0);
                EventMachine.SendEvent(LABEventID.ModuleWebPageExpand, false);
            }
        }

        /// <summary>
        /// The null check is on fpvButton, and the component toggled is the WinButtonClick taken
        /// from it in Awake.
        /// </summary>
        private void SetPCButtonActive(bool active)
        {
            if (fpvButton != null)
                fpvPCButton.enabled = active;
        }
    }
}
