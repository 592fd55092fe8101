/*
 * Connects a web page hosted in m_webView to the app. Messages with the "control" scheme are sent
 * by path to virtual handlers, and most handlers reply by running a "jsbridge.<cb_id>(...)"
 * script. Book handlers store the page's "evt" function name in m_subscribedMap, and later device
 * values arriving through UpdateSubscribedEvent are pushed to that name. Initialize starts the
 * coroutine tool and registrations, Uninitialize undoes them, and derived classes assign m_webView
 * and override the empty hooks. The class also sizes the web view against the UI root, batches
 * script output, pulls robot log files and uploads logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Base;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Base.TOOL;
using ICSharpCode.SharpZipLib.Tar;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Virtual;
using Application = UnityEngine.Application;
using Module.Account;


namespace Module.LAB.Virtual
{
    /// <summary>
    /// Base controller for a LAB web view. It is never assigned m_webView itself, so every
    /// EvaluateJS call here relies on a derived class setting the view before messages or pushes
    /// arrive.
    /// </summary>
    public class BaseWebViewController
    {
        /// <summary>
        /// Tag passed to Debuger.Log so this class's lines can be grouped.
        /// </summary>
        private static readonly string LOG_TAG = "BaseWebViewController";

        /// <summary>
        /// Maps each booked event type to the JavaScript function name under jsbridge that receives
        /// its pushes. Only the first name stored for a type is kept, and the push methods read it
        /// with the indexer.
        /// </summary>
        protected Dictionary<WebViewSubscribeEventType, string> m_subscribedMap;

        /// <summary>
        /// Web view that runs every reply script. It is read here but assigned only outside this
        /// class.
        /// </summary>
        protected COMMON.BRIRERELWebViewObject m_webView;

        /// <summary>
        /// Second consumer of every control message, called after RelayMessage has dispatched it.
        /// </summary>
        protected VisualControlAbstraction m_virtualAbstraction;

        /// <summary>
        /// Backing field for CurrentConnectType. Writes should go through the property so that the
        /// change hook fires.
        /// </summary>
        private WebViewConnectionType m_currentConnectType;

        /// <summary>
        /// Device controller chosen in the constructor. OnBookOnlineModules reads its working
        /// device list.
        /// </summary>
        protected Base.CONTROL.IControl mController;

        /// <summary>
        /// While true, updateAnimatingMargins recomputes the web view margins from the parent
        /// transform.
        /// </summary>
        private bool m_IsWebviewAnimating = false;

        /// <summary>
        /// Queue of serialized output entries filled by OnGetScratchOutputInfo and drained by the
        /// UpdateScratchOutputInfo loop.
        /// </summary>
        private List<string> mScratchOutputInfos = new List<string>();

        /// <summary>
        /// Runs this controller's coroutines. It is created in Initialize, so the upload handlers
        /// that start coroutines need Initialize to have run first.
        /// </summary>
        private CoroutineTool mCoroutineTool;

        /// <summary>
        /// Handle of the output flush loop, kept so Uninitialize can stop it.
        /// </summary>
        private Coroutine mTimerUpdateCoroutine;

        /// <summary>
        /// Selects the margin formula in updateAnimatingMargins: 1 to 4 are handled, and any other
        /// value logs a warning.
        /// </summary>
        public int AnimID = 0;

        /// <summary>
        /// Parent transform recorded by SetWebviewParent. updateAnimatingMargins reads its position
        /// and width, so it must be set before animating starts.
        /// </summary>
        private RectTransform webviewParentTran;

        /// <summary>
        /// Size of the UIViewRoot RectTransform, captured once in the constructor and used as the
        /// full width in the margin formulas.
        /// </summary>
        private Vector2 ScreenSizeDelta;

        private bool matchWidthOrHeight = false;

        /// <summary>
        /// Right margin the web view settles at, computed from the UI root's aspect in the
        /// constructor and used as the cap or floor in animation cases 2 to 4.
        /// </summary>
        public int defaultRightMargin = 0;


        public bool IsWebviewAnimating
        {
            get
            {
                return m_IsWebviewAnimating;
            }

            set
            {
                m_IsWebviewAnimating = value;
            }
        }

        /// <summary>
        /// Setting this property also calls OnConnectionTypeChanged, even when the value is
        /// unchanged.
        /// </summary>
        protected WebViewConnectionType CurrentConnectType
        {
            get
            {
                return m_currentConnectType;
            }
            set
            {
                m_currentConnectType = value;
                // Calls the hook after the field is stored, so an override that reads the property
                // sees the new value.
                OnConnectionTypeChanged(value);
            }
        }

        /// <summary>
        /// Needs a GameObject named "UIViewRoot" with a RectTransform to exist at construction
        /// time; otherwise GameObject.Find returns null and the constructor throws.
        /// </summary>
        public BaseWebViewController()
        {
            ScreenSizeDelta = GameObject.Find("UIViewRoot").GetComponent<RectTransform>().sizeDelta;
            // The 1f factor forces floating-point division, so the integer pixel sizes give a real
            // aspect ratio.
            float nowWHRate = 1f*Screen.width / Screen.height;
            //16:9的显示比例，默认大小
            float rateOf1610 = 1.7777778f; 
            // On screens wider than 16:9, the default margin follows the root height: a root 1080
            // tall gives (int)(0.7 * 1080) = 756. Otherwise it follows the width: a root 1920 wide
            // gives (int)(0.39375 * 1920) = 756.
            if (nowWHRate > rateOf1610)
            {
                matchWidthOrHeight = false;
                //按照高度最大值大概70%算
                defaultRightMargin = (int)(0.7f * ScreenSizeDelta.y);
            }
            else
            {
                matchWidthOrHeight = true;
                defaultRightMargin = (int)(0.39375f * ScreenSizeDelta.x);
            }

            // The subscription map starts empty, so pushes are ignored until the page books an
            // event.
            m_subscribedMap = new Dictionary<WebViewSubscribeEventType, string>();

            m_virtualAbstraction = new VisualControlAbstraction();

            // In simulator builds the controller is created in UnReal mode, otherwise in Real
            // mode.
            mController = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
        }

        /// <summary>
        /// Subclass event hooks are registered first. Then the coroutine tool, named after the
        /// concrete class, is created, and the 0.2 s output flush loop is started on it. The native
        /// storage-permission callback and the background and test events are subscribed last;
        /// Uninitialize removes the same four registrations.
        /// </summary>
        public virtual void Initialize(RectTransform pParent)
        {
            RegisterEvent();
            string className = this.GetType().FullName;
            mCoroutineTool = CoroutineTool.CreateCoroutineTool(className);
            // This loop runs for the controller's whole life, and only Uninitialize stops it.
            mTimerUpdateCoroutine = mCoroutineTool.StartCoroutine(UpdateScratchOutputInfo());
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestReadStoragePermissionCallback += OnRequestReadStoragePermissionCallback;
            EventMachine.Register(LABEventID.Event_InBackground, OnInBackground);
            EventMachine.Register(LABEventID.TestURL, OnTestURL);
        }

        /// <summary>
        /// Stops the flush loop before deleting the coroutine tool that owns it, then removes the
        /// handlers that Initialize added.
        /// </summary>
        public virtual void Uninitialize()
        {
            if (mTimerUpdateCoroutine != null)
            {
                mCoroutineTool.StopCoroutine(mTimerUpdateCoroutine);
            }
            if (mCoroutineTool != null)
            {
                CoroutineTool.DeleteCoroutineTool(mCoroutineTool);
            }
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestReadStoragePermissionCallback -= OnRequestReadStoragePermissionCallback;
            EventMachine.Unregister(LABEventID.Event_InBackground, OnInBackground);
            EventMachine.Unregister(LABEventID.TestURL, OnTestURL);
        }

        /// <summary>
        /// Adding a type that is already booked is ignored, so rebooking with a different function
        /// name keeps the first one. Close the event first to change it.
        /// </summary>
        protected void SubscribeEvent(WebViewSubscribeEventType eventType, string functionName)
        {
            if (m_subscribedMap.ContainsKey(eventType))
            {
                return;
            }
            m_subscribedMap.Add(eventType, functionName);
        }

        /// <summary>
        /// Removing a type that is not booked does nothing, so close messages can be repeated.
        /// </summary>
        protected void UnsubscribeEvent(WebViewSubscribeEventType evenType)
        {
            if (!m_subscribedMap.ContainsKey(evenType))
            {
                return;
            }
            m_subscribedMap.Remove(evenType);
        }

        /// <summary>
        /// Public entry for device updates from outside. It returns false without doing anything
        /// for an unbooked type; otherwise it returns the result of OnReceiveSubscribedEvent.
        /// </summary>
        public bool UpdateSubscribedEvent(WebViewSubscribeEventType eventType, params object[] args)
        {
            if (!m_subscribedMap.ContainsKey(eventType))
            {
                return false;
            }

            return OnReceiveSubscribedEvent(eventType, args);
        }

        /// <summary>
        /// Sends an empty default ack to the page when the request carries a cb_id; without one
        /// nothing is sent.
        /// </summary>
        protected void ackMessageIfNeeded(VirtualWebMessage message)
        {
            VirtualWebAckMessage ackMessage = new VirtualWebAckMessage();
            AckMessage(message, ackMessage);
        }

        /// <summary>
        /// Builds "jsbridge.&lt;cb_id&gt;(&lt;json&gt;);" with the serialized ack passed as an
        /// object literal, unlike most replies, which wrap the JSON in JSON.parse('...'). A null
        /// cb_id value sends nothing.
        /// </summary>
        public void AckMessage(VirtualWebMessage message, VirtualWebAckMessage ackMessage)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];

                if (callback != null)
                {
                    var json = JsonConvert.SerializeObject(ackMessage);
                    var ackMessageScript = "jsbridge." + callback + "(" + json + ");";
                    m_webView.EvaluateJS(ackMessageScript);
                }
            }
        }

        /// <summary>
        /// Override point called at the start of Initialize, before the coroutine tool exists.
        /// </summary>
        protected virtual void RegisterEvent() { }

        /// <summary>
        /// Visibility, margins and parent changes are dropped while no web view is assigned.
        /// </summary>
        public void SetVisibility(bool visibility)
        {
            if (m_webView != null)
            {
                m_webView.SetVisibility(visibility);
            }
        }

        public bool GetVisibility()
        {
            // Reports false when there is no web view, the same as a hidden one.
            return m_webView != null ? m_webView.GetVisibility() : false;
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
            if (m_webView != null)
            {
                m_webView.SetMargins(left, top, right, bottom);
            }
        }

        /// <summary>
        /// The parent is recorded only when a web view exists, so calling this before one is
        /// assigned leaves webviewParentTran unset.
        /// </summary>
        public void SetWebviewParent(RectTransform webviewParent)
        {
            if (m_webView != null)
            {
                m_webView.SetParent(webviewParent);
                webviewParentTran = webviewParent;
            }
        }

        /// <summary>
        /// Call while IsWebviewAnimating is true to move the web view along with its animated
        /// parent. All four cases set only the left and right margins; top and bottom stay 0.
        /// </summary>
        public void updateAnimatingMargins()
        {
            if (m_IsWebviewAnimating)
            {
                // The parent's anchored x and width are truncated to whole pixels before use.
                var leftDiff = (int)webviewParentTran.anchoredPosition.x;
                var width = (int)webviewParentTran.sizeDelta.x;
                switch (AnimID)
                {
                    // Right margin is the root width minus the parent width. With a 1920 root and
                    // a 1200-wide parent it is 720; the cap at the root width only applies when
                    // the parent width is negative.
                    case 1:
                        //推出动画
                        var restWidth = (int)ScreenSizeDelta.x - width;
                        restWidth = restWidth <= ScreenSizeDelta.x ? restWidth : (int)ScreenSizeDelta.x;
                        SetMargins(0, 0, restWidth, 0);
                        break;
                    // Same difference, but capped at defaultRightMargin. With a 1920 root, a
                    // 1000-wide parent and a default of 756, 920 becomes 756.
                    case 2:
                        //打开LAB动画       
                        var restWidth2 = (int)ScreenSizeDelta.x - width;
                        restWidth2 = restWidth2 <= this.defaultRightMargin ? restWidth2 : this.defaultRightMargin;
                        SetMargins(0, 0, restWidth2, 0);
                        break;
                    // The right margin becomes default minus leftDiff, but never less than the
                    // default. The left margin follows leftDiff only while it is negative. With
                    // default 756 and leftDiff -200, the margins are left -200 and right 956; with
                    // leftDiff 100, they are left 0 and right 756.
                    case 3:
                        //FOB大屏弹框-shrink
                        var rightDiff = this.defaultRightMargin - leftDiff;
                        rightDiff = rightDiff <= this.defaultRightMargin ? this.defaultRightMargin : rightDiff;
                        var left3 = (leftDiff <= 0 ? leftDiff : 0);
                        SetMargins(left3, 0, rightDiff, 0);
                        break;
                    // Uses the same formula as case 3.
                    case 4:
                        var rightDiff2 = this.defaultRightMargin - leftDiff;
                        rightDiff2 = rightDiff2 <= this.defaultRightMargin ? this.defaultRightMargin : rightDiff2;
                        var left4 = (leftDiff <= 0 ? leftDiff : 0);
                        SetMargins(left4, 0, rightDiff2, 0);
                        break;
                    default:
                        Debug.LogWarning("lab----->unkonwn AnimID");                        
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the raw string and drops anything whose scheme is missing or is not "control".
        /// Both the handler dispatch and m_virtualAbstraction then see each accepted message, in
        /// that order.
        /// </summary>
        protected virtual void OnReceivedMessage(string msg)
        {
            VirtualWebMessage virtualMsg = new VirtualWebMessage(msg);

            if (virtualMsg.Scheme == null)
            {
                return;
            }

            if (virtualMsg.Scheme != "control")
            {
                return;
            }

            RelayMessage(virtualMsg);

            m_virtualAbstraction.OnReceivedMessage(virtualMsg);

        }

        /// <summary>
        /// Maps the message path to its handler. Paths are compared exactly and are case-sensitive,
        /// and any path not listed is ignored without a reply. Some handler names differ from their
        /// paths: "getPassport" goes to OnGetToken, "downloadDsp" to OnGetDspUrl, and
        /// "ServiceCenterLog" to OnUploadLogFileToServiceCenter.
        /// </summary>
        private void RelayMessage(VirtualWebMessage msg)
        {
            Debuger.Log(LOG_TAG, new string[] { "lab: on receive web message + " + msg.Path });
            switch (msg.Path)
            {
                case "runBlock":
                    OnRunBlock(msg);
                    break;
                case "stopBlock":
                    OnStopBlock(msg);
                    break;
                case "goMenu":
                    OnGoMenu(msg);
                    break;
                case "connectCar":
                    OnGoConnect(msg);
                    break;
                case "bookBattery":
                    OnBookBattery(msg);
                    break;
                case "closeBattery":
                    OnCloseBattery(msg);
                    break;
                case "bookOnlineModules":
                    OnBookOnlineModules(msg);
                    break;
                case "closeOnlineModules":
                    OnCloseOnlineModules(msg);
                    break;
                case "bookGamepad":
                    OnBookGamepad(msg);
                    break;
                case "closeGamepad":
                    OnCloseGamepad(msg);
                    break;
                case "bookWifiSignal":
                    OnBookWifiSignal(msg);
                    break;
                case "closeWifiSignal":
                    OnCloseWifiSignal(msg);
                    break;
                case "bookCarStatus":
                    OnBookCarStatus(msg);
                    break;
                case "closeCarStatus":
                    OnCloseCarStatus(msg);
                    break;
                case "bookConnectStatus":
                    OnBookConnectStatus(msg);
                    break;
                // The close path for connection status is "closeConnectionStatus", not
                // "closeConnectStatus".
                case "closeConnectionStatus":
                    OnCloseConnectStatus(msg);
                    break;
                case "toggleWebPageFullScreen":
                    OnToggeleWebPageFullScreen(msg);
                    break;
                case "saveGuideXml":
                    OnSaveGuide(msg);
                    break;
                case "loadGuideXml":
                    OnLoadGuide(msg);
                    break;
                case "getCarStatus":
                    OnGetCarStatus(msg);
                    break;
                case "playAudio":
                    OnPlayAudio(msg);
                    break;
                case "setMasteryLevelCompleted":
                    OnSetMasteryLevelCompleted(msg);
                    break;
                case "getLang":
                    OnGetLanguage(msg);
                    break;
                case "getEnv":
                    OnGetEnv(msg);
                    break;
                case "getProductType":
                    OnGetProductType(msg);
                    break;
                case "getNotchHeight":
                    OnGetNotchHeight(msg);
                    break;
                case "resetNoviceGuide":
                    OnResetNoviceGuide(msg);
                    break;
                case "resetNoviceProgram":
                    OnResetNoviceProgram(msg);
                    break;
                case "logEvent":
                    OnLogEvent(msg);
                    break;
                case "logEventWithDictionary":
                    OnLogEventWithDictionary(msg);
                    break;
                case "logEventWithList":
                    OnLogEventWithList(msg);
                    break;
                case "logEventBegin":
                    OnLogEventBegin(msg);
                    break;
                case "logEventEnd":
                    OnLogEventEnd(msg);
                    break;
                case "debugLog":
                    OnDebugLog(msg);
                    break;
                case "runInBackground":
                    OnRunInBackground(msg);
                    break;
                case "gohome":
                    OnGoHome(msg);
                    break;
                case "getSystemInfo":
                    OnGetSystemInfo(msg);
                    break;
                case "getScratchListData":
                    OnGetScratchListData(msg);
                    break;
                case "getPythonListData":
                    OnGetPythonListData(msg);
                    break;
                case "setProgramType":
                    OnSetProgramType(msg);
                    break;
                case "shareProgram":
                    OnShareProgram(msg);
                    break;
                case "deleteProgram":
                    OnDeleteProgram(msg);
                    break;
                case "getProgramContent":
                    OnGetProgramContent(msg);
                    break;
                case "renameProgram":
                    OnRenameProgram(msg);
                    break;
                case "getRawDspContent":
                    OnGetRawDspContent(msg);
                    break;
                case "getPassport":
                    OnGetToken(msg);
                    break;
                case "downloadDsp":
                    OnGetDspUrl(msg);
                    break;
                case "saveDsp":
                    OnSaveDsp(msg);
                    break;
                case "goGuideMenu":
                    OnGoGuideMenu(msg);
                    break;
                case "saveFinishedGuideXml":
                    OnSaveFinishedGuideXml(msg);
                    break;
                case "getDeviceFirmwareVersion":
                    OnGetDeviceFirmwareVersion(msg);
                    break;
                case "dspIntoLab":
                    OnDspIntoLab(msg);
                    break;
                case "checkFeedbackLog":
                    OnCheckFeedbackLog(msg);
                    break;
                case "uploadFeedbackLogFile":
                    OnUploadFeedbackLogFile(msg);
                    break;
                case "createDsp":
                    OnCreateDsp(msg);
                    break;
                case "deleteCustomAudio":
                    OnDeleteCustomAudio(msg);
                    break;
                case "getDspAudioList":
                    OnGetDspAudioList(msg);
                    break;
                case "getRecordAudioList":
                    OnGetRecordAudioList(msg);
                    break;
                case "importRecordAudio":
                    OnImportRecordAudio(msg);
                    break;
                case "playCustomAudio":
                    OnPlayCustomAudio(msg);
                    break;
                case "playRecordAudio":
                    OnPlayRecordAudio(msg);
                    break;
                case "renameCustomAudio":
                    OnRenameCustomAudio(msg);
                    break;
                case "stopCustomAudio":
                    OnStopCustomAudio(msg);
                    break;
                case "stopRecordAudio":
                    OnStopRecordAudio(msg);
                    break;
                case "GetRoboMasterLog":
                    OnGetRoboMasterLog(msg);
                    break;
                case "ServiceCenterLog":
                    OnUploadLogFileToServiceCenter(msg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The empty virtual handlers below are override points; in this base class their paths
        /// produce no reply.
        /// </summary>
        virtual protected void OnRunBlock(VirtualWebMessage message) { }
        virtual protected void OnStopBlock(VirtualWebMessage message) { }
        virtual protected void OnGoMenu(VirtualWebMessage message) { }
        virtual protected void OnSaveGuide(VirtualWebMessage message) { }
        virtual protected void OnLoadGuide(VirtualWebMessage message)
        {
        }
        virtual protected void OnGetCarStatus(VirtualWebMessage message) { }

        /// <summary>
        /// Plays a short UI sound chosen by the "id" argument. Without an "id" it returns before
        /// sending an ack; with one, the ack is sent whether or not a clip played.
        /// </summary>
        virtual protected void OnPlayAudio(VirtualWebMessage message)
        {
            string id = "";
            if (message.Args.ContainsKey("id"))
            {
                id = message.Args["id"];
            }
            else
            {
                return;
            }
            if (!string.IsNullOrEmpty(id))
            {
                string url = "";
                // Ids "1" to "5" select fixed interface clips; any other id leaves the path empty
                // unless the piano rule below applies.
                switch (id)
                {
                    case "1":
                        url = "Audios/sfx_ui_click";
                        break;
                    case "2":
                        url = "Audios/sfx_common_window_popup";
                        break;
                    case "3":
                        url = "Audios/sfx_common_toast";
                        break;
                    case "4":
                        url = "Audios/sfx_block_click";
                        break;
                    case "5":
                        url = "Audios/sfx_block_delete";
                        break;
                }
                // The initial 100 is always overwritten, because TryParse stores 0 when parsing
                // fails. A non-numeric id therefore never reaches the piano branch.
                int soundIndex = 100;
                int.TryParse(id, out soundIndex);
                // A numeric id of 100 or more picks a piano note clip: "105" loads
                // "Audios/Piano/sfx_piano_105". Ids 6 to 99 and negative ids load nothing.
                if (soundIndex >= 100)
                    url = "Audios/Piano/sfx_piano_" + soundIndex;

                if (!string.IsNullOrEmpty(url))
                {
                    // A missing resource returns null, so nothing plays; the clip is played at the
                    // UI root's position at half volume.
                    AudioClip clip = Resources.Load<AudioClip>(url);
                    if (clip != null)
                        AudioSource.PlayClipAtPoint(clip, GameObject.Find("UIViewRoot").transform.position, 0.5f);
                    
                }
            }
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Sends the completed level to the user growth manager and then acks. A missing "levelNum"
        /// returns without an ack, an empty value skips the update, and a non-numeric value is sent
        /// as 0.
        /// </summary>
        virtual protected void OnSetMasteryLevelCompleted(VirtualWebMessage message)
        {
            string levelNum = "";
            if (message.Args.ContainsKey("levelNum"))
            {
                levelNum = message.Args["levelNum"];
            }
            else
            {
                return;
            }
            if (!string.IsNullOrEmpty(levelNum))
            {
                int levelNumInt = 0;
                int.TryParse(levelNum,out levelNumInt);
                BRIRERELUserGrowthManger.defaultManager().UpdateUserMasterRoadCompleteLevel(levelNumInt);
                
            }
            ackMessageIfNeeded(message);
        }
        
        /// <summary>
        /// Replies with the current language as the integer value of its enum, wrapped in an ack.
        /// Requests without a cb_id, or with a null one, get no reply.
        /// </summary>
        virtual protected void OnGetLanguage(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                
                var ackMessage = new VirtualWebAckMessage(new VirtualWebAckGetLanguageMessage((int)Languages.CurrentLanguageType));
                var json = JsonConvert.SerializeObject(ackMessage);
                // The JSON is wrapped in single quotes and parsed on the page side, so the
                // callback receives an object rather than a string.
                string getLangMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(getLangMessage);
            }
        }
        
        /// <summary>
        /// Always replies with environment value 0.
        /// </summary>
        virtual protected void OnGetEnv(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                
                var ackMessage = new VirtualWebAckMessage(new VirtualWebAckGetEnvMessage(0));
                var json = JsonConvert.SerializeObject(ackMessage);
                string getEnvMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(getEnvMessage);
            }
        }
        
        /// <summary>
        /// Replies with the product type from ProductIdentifyManager, converted to its string name.
        /// </summary>
        virtual protected void OnGetProductType(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                var productType = ProductIdentifyManager.defaultManager().ProductType;
                var ackMessage = new VirtualWebAckMessage(new VirtualWebAckGetProductType(productType.ToString()));
                var json = JsonConvert.SerializeObject(ackMessage);
                
                string getProductTypeMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(getProductTypeMessage);
            }
        }
        
        /// <summary>
        /// Always reports a notch height of 0.
        /// </summary>
        virtual protected void OnGetNotchHeight(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                
                var ackMessage = new VirtualWebAckMessage(new VirtualWebAckGetNotchHeightMessage(0));
                var json = JsonConvert.SerializeObject(ackMessage);
                
                string getNotchHeightMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(getNotchHeightMessage);
            }
        }
        
        /// <summary>
        /// Returns the stored ResetNoviceGuide statistic and then sets it to 0 before replying, so
        /// one query consumes the value and the next query reports 0.
        /// </summary>
        virtual protected void OnResetNoviceGuide(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                var message1 = new VirtualWebAckResetNoviceGuideMessage(StatisticManager.GetStatisticValue(StatisticType.ResetNoviceGuide));
                StatisticManager.Set(StatisticType.ResetNoviceGuide, 0);
                var ackMessage = new VirtualWebAckMessage(message1);
                var json = JsonConvert.SerializeObject(ackMessage);
                
                string resetMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(resetMessage);
            }
            
        }
        
        /// <summary>
        /// Works the same way as OnResetNoviceGuide but for the ResetNoviceProgram statistic, and
        /// it reuses the guide ack type for its payload.
        /// </summary>
        virtual protected void OnResetNoviceProgram(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                var callback = message.Args["cb_id"];
                if (callback == null)
                {
                    return;
                }
                
                var retMessage = new VirtualWebAckResetNoviceGuideMessage(StatisticManager.GetStatisticValue(StatisticType.ResetNoviceProgram));
                StatisticManager.Set(StatisticType.ResetNoviceProgram, 0);
                
                var ackMessage = new VirtualWebAckMessage(retMessage);
                var json = JsonConvert.SerializeObject(ackMessage);
                string resetMessage = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(resetMessage);
            }

        }

        /// <summary>
        /// The base version only acks; overrides decide what connecting means.
        /// </summary>
        virtual protected void OnGoConnect(VirtualWebMessage message)
        {
            ackMessageIfNeeded(message);
        }

        virtual protected void OnToggeleWebPageFullScreen(VirtualWebMessage message)
        {
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Books battery pushes under the page's "evt" function name and then asks the service for
        /// the current value, so the page gets an immediate reading without waiting for the next
        /// change. A request without "evt" is neither booked nor acked.
        /// </summary>
        virtual protected void OnBookBattery(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.RobotBatteryPercent, callback);

            // The query is asynchronous: the ack below can reach the page before this value does,
            // and a failed query sends no value.
            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    OnGetBatteryPercent(result.Value.IntValue);
                }
            });
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Close handlers send no ack, even when a cb_id is present.
        /// </summary>
        virtual protected void OnCloseBattery(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.RobotBatteryPercent);
        }

        /// <summary>
        /// Books online-module pushes and sends the controller's current working device list right
        /// away through the same push method.
        /// </summary>
        virtual protected void OnBookOnlineModules(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.OnlineModules, callback);

            OnGetOnlineModules(mController.GetWorkingDeviceIDList());
            ackMessageIfNeeded(message);
        }

        virtual protected void OnCloseOnlineModules(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.OnlineModules);
        }

        /// <summary>
        /// Books gamepad battery pushes. The service value is read as a long, which matches the
        /// unboxing in OnGetGamePadBatteryPercent.
        /// </summary>
        virtual protected void OnBookGamepad(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.GamePadBatteryPercent, callback);

            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    OnGetGamePadBatteryPercent(result.Value.LongValue);
                }
            });
            ackMessageIfNeeded(message);
        }

        virtual protected void OnCloseGamepad(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.GamePadBatteryPercent);
        }

        /// <summary>
        /// Books signal pushes. The raw quality from the service is converted to a level by
        /// OnGetSignalQuality before it reaches the page.
        /// </summary>
        virtual protected void OnBookWifiSignal(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.RobotSignalQuality, callback);

            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELAirLinkSignalQuality, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    OnGetSignalQuality(result.Value.IntValue);
                }
            });
            ackMessageIfNeeded(message);
        }

        virtual protected void OnCloseWifiSignal(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.RobotSignalQuality);
        }

        /// <summary>
        /// Only books execution-state pushes; no value is sent now.
        /// </summary>
        virtual protected void OnBookCarStatus(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.ScratchExecutionState, callback);

            ackMessageIfNeeded(message);
        }

        virtual protected void OnCloseCarStatus(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.ScratchExecutionState);
        }

        /// <summary>
        /// Stores one function name under both the connection and connection-type events, asks the
        /// app to report whether the robot is connected, and reads the link mode. Both answers
        /// reach the page through the same function.
        /// </summary>
        virtual protected void OnBookConnectStatus(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("evt"))
            {
                return;
            }

            var callback = message.Args["evt"];
            SubscribeEvent(WebViewSubscribeEventType.RobotConnection, callback);
            SubscribeEvent(WebViewSubscribeEventType.RobotConnectionType, callback);

            // The reply to this event is expected to come back through UpdateSubscribedEvent with
            // RobotConnection.
            EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);

            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkMode, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    //0：未连接；1：WIFI；2：WIFI DIRECT；
                    OnGetConnectionMode(result.Value.IntValue);
                }
            });
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Both types booked together are released together.
        /// </summary>
        virtual protected void OnCloseConnectStatus(VirtualWebMessage message)
        {
            UnsubscribeEvent(WebViewSubscribeEventType.RobotConnection);
            UnsubscribeEvent(WebViewSubscribeEventType.RobotConnectionType);
        }

        /// <summary>
        /// Forwards an analytics event. An empty or missing "label" sends an empty attribute map;
        /// otherwise the map holds only "label". A missing "eventId" drops the request.
        /// </summary>
        virtual protected void OnLogEvent(VirtualWebMessage message)
        {
            string eventId = "";
            string label = "";

            if (message.Args.ContainsKey("eventId"))
            {
                eventId = message.Args["eventId"];
            }
            else
            {
                return;
            }

            if (message.Args.ContainsKey("label"))
            {
                label = message.Args["label"];
            }

            if (label == "")
            {
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, eventId, new Dictionary<string, string>() { });
            }
            else
            {
                Dictionary<string, string> attribute = new Dictionary<string, string>();
                attribute.Add("label", label);
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, eventId, attribute);
            }
        }

        /// <summary>
        /// Forwards an analytics event whose attributes come from the "dictionary" argument, a JSON
        /// object of string values. Both arguments must be present and non-empty; other arguments
        /// are allowed.
        /// </summary>
        virtual protected void OnLogEventWithDictionary(VirtualWebMessage message)
        {
            Debuger.Log(LOG_TAG, new string[] { "lab : log event with dictionary " + message.RawMessage});
            if (message.Args.Count < 2)
                return;

            if (!message.Args.ContainsKey("eventId") || !message.Args.ContainsKey("dictionary"))
                return;

            string eventId = message.Args["eventId"];
            string valueDictionaryStr = message.Args["dictionary"];
            if (String.IsNullOrEmpty(eventId) || String.IsNullOrEmpty(valueDictionaryStr))
            {
                Debuger.Log(LOG_TAG, new string[] { "lab : log dictionary fail : eventid" + eventId + " attribute :" + valueDictionaryStr });
                return;
            }
            // A malformed or non-string-valued JSON makes this throw; there is no catch in this
            // method.
            Dictionary<string, string> attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(valueDictionaryStr);
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, eventId, attribute);
            // python_new_line 要传「写代码行数」成长值
            if (eventId == "rm_app_lab_function_usage" && attribute.ContainsKey("type") && attribute["type"] == "python_new_line")
            {
                // Each "python_new_line" usage event adds one written code line to the user's
                // growth record.
                BRIRERELUserGrowthManger.defaultManager().UpdateUserWriteCodeLineNumberWithIncrement(1);
            } 

        }

        /// <summary>
        /// Expands a JSON object of name lists into one analytics event per name. For
        /// {"type":"t","blocks":["a","b"]} it sends {type:t, blocks:a} and then {type:t, blocks:b}.
        /// </summary>
        virtual protected void OnLogEventWithList(VirtualWebMessage message)
        {
            Debuger.Log(LOG_TAG, new string[] { "lab : log event with list " + message.RawMessage });
            if (message.Args.Count < 2)
                return;

            if (!message.Args.ContainsKey("eventId") || !message.Args.ContainsKey("dictionary"))
                return;

            string eventId = message.Args["eventId"];
            string valueDictionaryStr = message.Args["dictionary"];
            if (String.IsNullOrEmpty(eventId) || String.IsNullOrEmpty(valueDictionaryStr))
            {
                Debuger.Log(LOG_TAG, new string[] { "lab : log list fail : eventid" + eventId + " attribute :" + valueDictionaryStr });
                return;
            }
            try
            {
                Dictionary<string, object> attribute = JsonConvert.DeserializeObject<Dictionary<string, object>>(valueDictionaryStr);

                //query type first
                string type = "";
                // The first pass finds "type" so it can be attached to every event, whatever the
                // key order in the JSON.
                foreach (var item in attribute)
                {
                    string key = item.Key;
                    object value = item.Value;
                    if (key == "type")
                    {
                        type = value.ToString();
                    }
                }


                // If "type" is missing it is sent as an empty string. Every other key must hold a
                // JSON array of strings.
                foreach (var item in attribute)
                {
                    string key = item.Key;
                    object value = item.Value;
                    if (key == "type")
                    {
                        //ignore
                    }
                    else
                    {
                        // A value that is not a string array throws here. The catch below logs it,
                        // but events already sent for earlier names stay sent.
                        List<string> names = JsonConvert.DeserializeObject<List<string>>(value.ToString());
                        for (int i = 0; i < names.Count; i++)
                        {
                            Dictionary<string, string> attributeNew = new Dictionary<string, string>();
                            attributeNew.Add("type", type);
                            attributeNew.Add(key, names[i]);
                            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, eventId, attributeNew);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Debug.LogError("lab----->OnLogEventWithList: Exception:" + ex);
            }
        }

        /// <summary>
        /// Marks the start of a timed analytics event and tells the growth manager about it. Unlike
        /// OnLogEventEnd, no attributes are sent.
        /// </summary>
        virtual protected void OnLogEventBegin(VirtualWebMessage message)
        {
            string eventId = "";
            string label = "";

            if (message.Args.ContainsKey("eventId"))
            {
                eventId = message.Args["eventId"];
            }
            else
            {
                return;
            }

            if (message.Args.ContainsKey("label"))
            {
                label = message.Args["label"];
            }

            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventBeginOrEnd, true, eventId);
            BRIRERELUserGrowthManger.defaultManager().AnalyticToolEventBegin(eventId);
        }

        /// <summary>
        /// Ends a timed analytics event. The growth manager is told about the end only when a label
        /// is present.
        /// </summary>
        virtual protected void OnLogEventEnd(VirtualWebMessage message)
        {
            string eventId = "";
            string label = "";

            if (message.Args.ContainsKey("eventId"))
            {
                eventId = message.Args["eventId"];
            }
            else
            {
                return;
            }

            if (message.Args.ContainsKey("label"))
            {
                label = message.Args["label"];
            }

            if (label == "")
            {
                Dictionary<string, string> value = new Dictionary<string, string>();
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventBeginOrEnd, false, eventId, value);
            }
            else
            {
                Dictionary<string, string> attribute = new Dictionary<string, string>();
                attribute.Add("label", label);
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventBeginOrEnd, false, eventId, attribute);

                BRIRERELUserGrowthManger.defaultManager().AnalyticToolEventEnd(eventId, attribute);
            }

        }

        /// <summary>
        /// Writes a message from the page to the Unity log with a "[Web View Log] : " prefix. A
        /// missing "content" drops the request.
        /// </summary>
        virtual protected void OnDebugLog(VirtualWebMessage message)
        {
            string content = "";
            string level = "0";
            if (message.Args.ContainsKey("content"))
            {
                content = message.Args["content"];
                content = "[Web View Log] : " + content;
            }
            else
            {
                return;
            }

            if (message.Args.ContainsKey("level"))
            {
                level = message.Args["level"];
            }

            // The level picks the log severity: 0 is info, 1 is warning and 2 is error. A
            // non-numeric level parses to 0, and any other number is dropped without logging.
            int levelLogInt = 0;
            int.TryParse(level,out levelLogInt);
            switch (levelLogInt)
            {
                case 0:
                    UnityEngine.Debug.Log(content);
                    break;
                case 1:
                    UnityEngine.Debug.LogWarning(content);
                    break;
                case 2:
                    UnityEngine.Debug.LogError(content);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A "type" of "0" hides the native window and "1" shows it. Any other value, or a missing
        /// one, does nothing, and no ack is sent.
        /// </summary>
        virtual protected void OnRunInBackground(VirtualWebMessage message)
        {
            string type = "";
            if (message.Args.ContainsKey("type"))
            {
                type = message.Args["type"];
            }
            else
            {
                return;
            }
            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals("0"))
                {
                    BRIRERELControllerManager.Instance().GetNativeController().HideWindow();
                }
                else if (type.Equals("1"))
                {
                    BRIRERELControllerManager.Instance().GetNativeController().ShowWindow();
                }
            }
            
        }

        virtual protected void OnGoHome(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetSystemInfo(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetScratchListData(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetPythonListData(VirtualWebMessage message)
        {

        }

        virtual protected void OnSetProgramType(VirtualWebMessage message)
        {

        }

        virtual protected void OnShareProgram(VirtualWebMessage message)
        {

        }

        virtual protected void OnDeleteProgram(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetProgramContent(VirtualWebMessage message)
        {

        }

        virtual protected void OnRenameProgram(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetRawDspContent(VirtualWebMessage message)
        {

        }

        /// <summary>
        /// Replies with the current account token wrapped in a TokenParam object literal. A request
        /// without cb_id gets no reply.
        /// </summary>
        virtual protected void OnGetToken(VirtualWebMessage message)
        {
            string callBack = "";
            if (message.Args.ContainsKey("cb_id"))
            {
                callBack = message.Args["cb_id"];
            }
            else
            {
                return;
            }

            var param = new TokenParam(Singleton<Base.AppService.AccountManager>.Instance.GetCurrentToken());
            m_webView.EvaluateJS("jsbridge." + callBack + "(" + JsonConvert.SerializeObject(param) + ");");
        }

        virtual protected void OnGetDspUrl(VirtualWebMessage message)
        {

        }

        virtual protected void OnSaveDsp(VirtualWebMessage message)
        {

        }

        virtual protected void OnGoGuideMenu(VirtualWebMessage message)
        {

        }

        virtual protected void OnSaveFinishedGuideXml(VirtualWebMessage message)
        {

        }

        virtual protected void OnGetDeviceFirmwareVersion(VirtualWebMessage message)
        {

        }

        /// <summary>
        /// Only logs the result; denial is not reported to the page.
        /// </summary>
        virtual protected void OnRequestReadStoragePermissionCallback(bool allow)
        {
            Debuger.Log(LOG_TAG, new String[] { "OnRequestReadStoragePermissionCallback:" + allow });

            if (allow == false)
            {
                Debuger.Log(LOG_TAG, new String[] { "未打开读存储权限"});
            }
        }

        /// <summary>
        /// Opens the native file picker with the "dsp" filter; the picked file is handled
        /// elsewhere.
        /// </summary>
        virtual protected void OnDspIntoLab(VirtualWebMessage message)
        {
            BRIRERELControllerManager.Instance().GetNativeController().ShowOpenFileDialog("dsp");
        }

        /// <summary>
        /// Replies with the "PrintLog" flag from the "System" settings group.
        /// </summary>
        virtual protected void OnCheckFeedbackLog(VirtualWebMessage message)
        {
            string callBack = "";
            if (message.Args.ContainsKey("cb_id"))
            {
                callBack = message.Args["cb_id"];
            }
            else
            {
                return;
            }
            var message1 = new VirtualWebCheckFeedbackLogMessage(SettingManager.GetValue<bool>("System", "PrintLog"));
            var ackMessage = new VirtualWebAckMessage(message1);
            var json = JsonConvert.SerializeObject(ackMessage);
            string logPrintedMessage = "jsbridge." + callBack + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(logPrintedMessage);
        }
        
        /// <summary>
        /// Starts pulling robot log files. "type" picks the component group, "cb_id" gets the
        /// connection result once, and "cb_percent" names the progress function. Missing arguments
        /// are answered with an ArgumentIsMissing error ack.
        /// </summary>
        virtual protected void OnGetRoboMasterLog(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("type") || !message.Args.ContainsKey("cb_id") || !message.Args.ContainsKey("cb_percent"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callback = message.Args["cb_id"];
            string logType = message.Args["type"];
            string evt = message.Args["cb_percent"];
            // One ack object is shared with the callback, which sets error code 1 when the robot
            // is not connected or the query fails.
            var message2 = new VirtualWebAckMessage();

            // The ack is sent once the connection check completes. When connected, the pulls have
            // only been started at that point, so progress arrives later through "cb_percent".
            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && result.Value.BoolValue)
                {
                    GetRoboMasterLogWithType(logType, evt);
                }
                else
                {
                    message2.error.code = 1;
                }
                string json = JsonConvert.SerializeObject(message2);
                string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
                m_webView.EvaluateJS(scriptFormat);
            });
            
        }

        /// <summary>
        /// Recreates an empty log folder, then for each component of the chosen group pulls a
        /// "latest" index file and then the data file it names. Progress goes to the page function
        /// "evt": a rising percentage as data files finish, or -1 when an index pull returns
        /// nothing. Log types other than "0", "1" and "2" are not in the table, so the lookup
        /// throws after the folder has been reset.
        /// </summary>
        virtual protected void GetRoboMasterLogWithType(string logType, string evt)
        {
            // Each progress value is passed as JSON text and parsed into a number on the page
            // side.
            global::System.Action<int> progressCallback = delegate (int progress)
            {
                string script = "jsbridge." + evt + "(JSON.parse('" + progress.ToString() + "'));";

                m_webView.EvaluateJS(script);
            };
            Dictionary<string, List<string>> componetNames = new Dictionary<string, List<string>>
            {
                {
                    "0", new List<string>
                    {
                        "chassis",
                        "stick"
                    }
                },
                {
                    "1", new List<string> {
                        "armor1",
                        "armor2",
                        "armor3",
                        "armor4",
                        "armor5",
                        "armor6",
                        "gun",
                        "scratch_script",
                        "scratch_sys",
                        "brirerel_system",
                        "gamesystem",
                        "camera",
                        "vision",
                        "network"
                    }
                },
                {
                    "2", new List<string> {
                        "gimbal"
                    }
                },
            };
            // Counts completed data pulls across all components. It is shared by every callback,
            // so the percentage reflects how many pulls have finished, not which component
            // finished.
            int index_comp = 1;
            // Indexed by completion count, which reaches at most 14 with the table above, so 20
            // slots are enough. A slot is set to 1 when that completion reported progress.
            int[] isProcessCallback = new int[20];

            //获取
            string savePath = Application.persistentDataPath + "/RoboMasterLog";
            // Previous pulls are deleted so that the folder, which the service-center upload
            // archives, holds only this run's files.
            if (Directory.Exists(savePath))
            {
                Directory.Delete(savePath, true);//如果目录已经存在就删除这个目录
            }
            Directory.CreateDirectory(savePath);

            // Uses the current connection address and falls back to a fixed default when there is
            // none.
            string ftpIp = Singleton<BRIRERELServiceManager>.Instance.Connection.CurrentConnectIP;
            if (string.IsNullOrEmpty(ftpIp))
            {
                ftpIp = "192.168.2.1";
            }
            Debuger.Log(LOG_TAG, new string[] { "the ftp ip is : " + ftpIp});
            string filePath = "ftp://" + ftpIp + "/blackbox";

            foreach (string componetName in componetNames[logType])
            {
                string componetPath = savePath + "/" + componetName;
                if (!Directory.Exists(componetPath))
                {
                    Directory.CreateDirectory(componetPath);
                }

                // The index file is pulled with decryption on; the data file below is pulled with
                // decryption off.
                BRIRERELRobomasterLogFilesParamValue paramValue = new BRIRERELRobomasterLogFilesParamValue();
                paramValue.filePath = filePath + "/" + componetName + "/latest";
                paramValue.savePath = savePath + "/" + componetName + "/latest";
                paramValue.isDecrypt = true;
                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemPullLogFiles, paramValue,
                    delegate (BRIRERELResult result)
                    {
                        // A null result is treated as a timeout and reported as -1.
                        if (result != null)
                        {
                            BRIRERELRobomasterLogFilesParamValue resultParamValue = (BRIRERELRobomasterLogFilesParamValue)result.Value;

                            // An empty save path also counts as a failure and reports -1; a filled
                            // one means the index file was written locally.
                            if (!string.IsNullOrEmpty(resultParamValue.savePath))
                            {
                                //Finished
                                
                                string content = File.ReadAllText(resultParamValue.savePath);
                                // 解析读取到的最新文件
                                string latestNumberStr = "018";
                                // The inner scan never breaks, because lastChar stays '\n'. The
                                // first newline therefore always ends the loop, and the text
                                // before it becomes the file number. With no newline, the initial
                                // "018" stays.
                                for (int i = 0; i < content.Length; ++i)
                                {
                                    if (content[i] == '\n')
                                    {
                                        int j = i + 1;
                                        char lastChar = '\n';
                                        for (; j < content.Length; ++j)
                                        {
                                            if (content[j] != lastChar && lastChar != '\n')
                                            {
                                                Debuger.Log(LOG_TAG, new string[] { "The error with decrypt files." });
                                                break;
                                            }
                                        }
                                        if (j == content.Length)
                                        {
                                            latestNumberStr = content.Substring(0, i);
                                            break;
                                        }
                                    }
                                }
                                // Pads the number to three digits and adds ".DAT": "7" becomes
                                // "007.DAT", "12" becomes "012.DAT" and "123" stays "123.DAT".
                                // Empty content or a leading newline gives "000.DAT".
                                if (content.Length == 0 || latestNumberStr.Length == 0)
                                {
                                    latestNumberStr = "000.DAT";
                                }
                                else if (latestNumberStr.Length == 1)
                                {
                                    latestNumberStr = "00" + latestNumberStr + ".DAT";
                                }
                                else if (latestNumberStr.Length == 2)
                                {
                                    latestNumberStr = "0" + latestNumberStr + ".DAT";
                                }
                                else
                                {
                                    latestNumberStr += ".DAT";
                                }

                                // 取得最新的文件
                                
                                BRIRERELRobomasterLogFilesParamValue paramValue1 = new BRIRERELRobomasterLogFilesParamValue();
                                // Data files are named after the upper-cased component plus the
                                // number, for example "CHASSIS007.DAT" in the "chassis" folder.
                                paramValue1.filePath = filePath + "/" + componetName + "/" + componetName.ToUpper() + latestNumberStr;
                                paramValue1.savePath = savePath + "/" + componetName + "/" + componetName.ToUpper() + latestNumberStr;
                                paramValue1.isDecrypt = false;

                                // On the robot this component's files use the "SYSTEM" prefix,
                                // while the local copy keeps the upper-cased component name.
                                if (componetName.Equals("brirerel_system"))
                                {
                                    paramValue1.filePath = filePath + "/" + componetName + "/" + "SYSTEM" + latestNumberStr;
                                }

                                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemPullLogFiles, paramValue1,
                                    delegate (BRIRERELResult result1)
                                    {
                                        // 当SH返回文件获取结果时，决定是否要进行回调。

                                        if (result1 != null && result1.Succeeded)
                                        {
                                            if (progressCallback != null)
                                            {
                                                // With 14 components the first completion reports
                                                // 100*1/14 = 7 and the last reports 100; with 2
                                                // components they report 50 and 100.
                                                progressCallback.Invoke(100 * index_comp / componetNames[logType].Count);
                                                isProcessCallback[index_comp] = 1;

                                            }
                                        }
                                        else
                                        {
                                            Debuger.Log(LOG_TAG, new string[] { "getRoboMasterLog error : " + componetName });
                                        }

                                        // 如果存在文件没有一个成功进行回调，那么回调100%。
                                        if (index_comp == componetNames[logType].Count && isProcessCallback[index_comp] == 0)
                                        {
                                            // If the last completion failed, 100 is still sent so
                                            // the page's progress reaches its end.
                                            progressCallback.Invoke(100);
                                        }
                                        // The counter is raised after the checks, so the values
                                        // above use this completion's position.
                                        ++index_comp;
                                        

                                    });
                            }
                            // 如果返回的相对路径为空，表示连接超时
                            else
                            {
                                progressCallback.Invoke(-1);
                            }
                        }
                        //超时
                        else
                        {
                            progressCallback.Invoke(-1);
                        }
                    });
            }
        }
        
        /// <summary>
        /// Starts the upload of the app's output log. Both "cb_id" and "order_id" are required, and
        /// a request missing either gets no reply.
        /// </summary>
        virtual protected void OnUploadFeedbackLogFile(VirtualWebMessage message)
        {
            string callback = "";
            if (message.Args.ContainsKey("cb_id"))
            {
                callback = message.Args["cb_id"];
                Debuger.Log(LOG_TAG, new string[] { "upload cb_id: " + callback });
            }
            else
            {
                return;
            }

            string orderId = "";
            if (message.Args.ContainsKey("order_id"))
            {
                orderId = message.Args["order_id"];
                Debuger.Log(LOG_TAG, new string[] { "upload order_id: " + orderId });
            }
            else
            {
                return;
            }

            mCoroutineTool.StartCoroutine(UploadFeedbackLogFileToServer(callback, orderId));
        }

        /// <summary>
        /// Posts the app log as a multipart form with the order id and token, then passes the
        /// server's reply text, or {"success":false} on error, to the page callback.
        /// </summary>
        IEnumerator UploadFeedbackLogFileToServer(string callbackId, string orderId)
        {
            WWWForm form = new WWWForm();
            form.AddField("dataSource", "XW0607");//可以写死
            var orderToken = Singleton<Base.AppService.AccountManager>.Instance.GetCurrentToken();
            form.AddField("paramsData", "{\"token\":\""+ orderToken + "\",\"orderId\":\""+ orderId + "\"}");

            // If no log file exists, this fixed text is uploaded in its place.
            byte[] bytes = global::System.Text.Encoding.ASCII.GetBytes("Cannot find a log file.");
            // Logging is paused while the file is read so it is not written to mid-read. ResumeLog
            // at the end runs whether or not the pause happened.
            if (File.Exists(U3DSingleton<Base.TOOL.UnityOutLog>.Instance.getOutPath()))
            {
                U3DSingleton<Base.TOOL.UnityOutLog>.Instance.PauseLog();
                bytes = File.ReadAllBytes(U3DSingleton<Base.TOOL.UnityOutLog>.Instance.getOutPath());
            }

            // The uploaded file is named after the local time, with underscores instead of colons,
            // followed by " Log.txt".
            string fileName = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss") + " Log.txt";
            form.AddBinaryData("orderFiles", bytes, fileName);

            // The endpoint passes through BRIRERELServerURLManager.Redirect before use, and a
            // custom certificate handler checks the connection.
            UnityWebRequest www = UnityWebRequest.Post(BRIREREL.Base.Service.BRIRERELServerURLManager.Redirect("https://feedback.example/feedback/upload/order"), form);
            www.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return www.SendWebRequest();

            // This text is kept only when the server sends no body and there is no error.
            string result = "waiting for upload result";
            if (www.downloadedBytes > 0)
            {
                result = www.downloadHandler.text;
            }
            if (www.isNetworkError || www.isHttpError)
            {
                Debuger.Log(LOG_TAG, new string[] { "LogFile upload error: " + www.error});
                result = "{\"success\":false}";
            }
            else
            {
                Debuger.Log(LOG_TAG, new string[] { "LogFile upload complete: " + result });
            }
            // The server's text is placed inside single quotes and parsed by the page, so the
            // callback gets the parsed reply.
            string resultScript = "jsbridge." + callbackId + "(JSON.parse('" + result + "'));";
            m_webView.EvaluateJS(resultScript);

            U3DSingleton<Base.TOOL.UnityOutLog>.Instance.ResumeLog();
        }

        /// <summary>
        /// Starts the service-center log upload. "cb_id", "order_id" and "type" are all required,
        /// and a request missing any of them gets no reply.
        /// </summary>
        virtual protected void OnUploadLogFileToServiceCenter(VirtualWebMessage message)
        {
            string callback = "";
            if (message.Args.ContainsKey("cb_id"))
            {
                callback = message.Args["cb_id"];
                Debuger.Log(LOG_TAG, new string[] { "uploadlog cb_id: " + callback });
            }
            else
            {
                return;
            }

            string orderId = "";
            if (message.Args.ContainsKey("order_id"))
            {
                orderId = message.Args["order_id"];
                Debuger.Log(LOG_TAG, new string[] { "uploadlog order_id: " + orderId });
            }
            else
            {
                return;
            }
            string logType = "";
            if (message.Args.ContainsKey("type"))
            {
                logType = message.Args["type"];
                Debuger.Log(LOG_TAG, new string[] { "uploadlog logType: " + logType });
            }
            else
            {
                return;
            }
            mCoroutineTool.StartCoroutine(UploadLogFileToServiceCenter(callback, orderId, logType));
        }

        /// <summary>
        /// Writes every file and folder under sourceDirectory into a tar archive at tgzFilename,
        /// using a block factor of 20. Close flushes the archive and releases the output file.
        /// </summary>
        private void CreateTarGZ(string tgzFilename, string sourceDirectory)
        {
            Stream outStream = File.Create(tgzFilename);
            TarArchive tarArchive = TarArchive.CreateOutputTarArchive(outStream, 20);

            // Setting RootPath with forward slashes and no trailing slash makes entries relative
            // to the archived folder rather than full device paths.
            tarArchive.RootPath = sourceDirectory.Replace('\\', '/');
            
            if (tarArchive.RootPath.EndsWith("/"))
            {
                tarArchive.RootPath = tarArchive.RootPath.Remove(tarArchive.RootPath.Length - 1);
            }
            AddDirectoryFilesToTar(tarArchive, sourceDirectory, true);

            tarArchive.Close();
        }

        /// <summary> Recursively add a directory tree to a TAR </summary>
        /// <param name="tarArchive">An open TarArchive which will be used to write the entries.
        /// It must have its RootPath value properly set to prevent full paths from being stored.</param>
        /// <param name="sourceDirectory">The filesystem directory to be archived</param>
        /// <param name="recurse">Whether to recurse into subdirectories of any depth</param>
        private void AddDirectoryFilesToTar(TarArchive tarArchive, string sourceDirectory, bool recurse)
        {
            // Recursively add sub-directories
            // Add directory first
            TarEntry tarEntry = TarEntry.CreateEntryFromFile(sourceDirectory);
            // Directory entries are written without recursion so that files are added one level at
            // a time below and each is written only once.
            tarArchive.WriteEntry(tarEntry, false);
            // Then add files in this level directory
            foreach (string filename in Directory.GetFiles(sourceDirectory))
            {
                tarEntry = TarEntry.CreateEntryFromFile(filename);
                tarArchive.WriteEntry(tarEntry, true);
            }
            // Last add directory
            if (recurse == true)
            {
                // Subfolders are added after the files of the current level, depth-first, to any
                // depth.
                foreach (string directory in Directory.GetDirectories(sourceDirectory))
                {
                    AddDirectoryFilesToTar(tarArchive, directory, recurse);
                }
            }
        }


        /// <summary>
        /// Archives the pulled robot log folder, uploads it with the order id and token, and
        /// replies with an error code. Code 0 means uploaded, 1 means a network or HTTP error, and
        /// 2 means no archive or one larger than 30,000,000 bytes.
        /// </summary>
        IEnumerator UploadLogFileToServiceCenter(string callbackId, string orderId, string logType)
        {
            // Real time since startup is used to log how long the whole archive-and-upload step
            // took.
            float startTimes = Time.realtimeSinceStartup;
            string log_path_new = Application.persistentDataPath + "/RoboMasterLog";
            if (Directory.Exists(log_path_new) == false)//判断是否存在
            {
                Directory.CreateDirectory(log_path_new);//创建新路径
            }
            // No separator is added, so the archive is written next to the log folder rather than
            // inside it and is not archived into itself.
            string targzfilePath = log_path_new + "123.tar";
            if (File.Exists(targzfilePath) == true)
            {
                File.Delete(targzfilePath);
            }

            // The folder is archived even if it is empty, so the archive exists unless creation
            // fails.
            CreateTarGZ(targzfilePath, log_path_new);

            int retCode = 0;
            byte[] bytes = global::System.Text.Encoding.ASCII.GetBytes("Cannot find a log file.");
            if (File.Exists(targzfilePath))
            {
                bytes = File.ReadAllBytes(targzfilePath);
                //单个文件大小有要求，不能大于30M
                if (bytes.Length > 30000000)
                {
                    // A file that is too large is not sent; the page receives code 2.
                    retCode = 2;
                    Debuger.Log(LOG_TAG, new string[] { "The file is too large,The size is " + bytes.Length });
                }
            }
            else
            {
                retCode = 2;
            }
            if (retCode == 0)
            {
                WWWForm form = new WWWForm();
                form.AddField("dataSource", "XW0607");//可以写死
                var orderToken = Singleton<Base.AppService.AccountManager>.Instance.GetCurrentToken();
                form.AddField("paramsData", "{\"token\":\"" + orderToken + "\",\"orderId\":\"" + orderId + "\"}");

                string fileName = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss") + " RMLog.tar";
                form.AddBinaryData("orderFiles", bytes, fileName);

                UnityWebRequest www = UnityWebRequest.Post(BRIREREL.Base.Service.BRIRERELServerURLManager.Redirect("https://feedback.example/feedback/upload/order"), form);
                // The upload is given 120 seconds before it fails as a network error.
                www.timeout = 120;
                yield return www.SendWebRequest();

                string result = "waiting for upload result";
                if (www.downloadedBytes > 0)
                {
                    result = www.downloadHandler.text;
                }
                // On failure the body and every response header are logged to help diagnose the
                // rejection.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debuger.Log(LOG_TAG, new string[] { "LogFile upload error: " + www.error });
                    Debuger.Log(LOG_TAG, new string[] { "LogFile webdownloadhandler: " + www.downloadHandler.text });
                    foreach (KeyValuePair<string, string> temp in www.GetResponseHeaders())
                    {
                        Debuger.Log(LOG_TAG, new string[] { "LogFile web head: " + temp.Key + "  " + temp.Value });                                                
                    }
                    retCode = 1;
                }
                else
                {
                    Debuger.Log(LOG_TAG, new string[] { "LogFile upload complete: " + result });
                }
            }

            float overTimes = Time.realtimeSinceStartup - startTimes;
            Debuger.Log(LOG_TAG, new string[] { "LogFile process totalTimes: " + overTimes });

            // The reply carries only the error code, not the server's response text.
            var ackMessage = new VirtualWebAckMessage();
            ackMessage.error.code = retCode;

            var json = JsonConvert.SerializeObject(ackMessage);
            string resultScript = "jsbridge." + callbackId + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(resultScript);
        }
        
        /// <summary>
        /// The custom audio handlers below act on the lab's CurrentEditingProject. Their "guid"
        /// argument is read but not used to select a project.
        /// </summary>
        virtual protected void OnCreateDsp(VirtualWebMessage message)
        {

        }

        /// <summary>
        /// Deletes one audio entry by id and acks. When no project is open it logs and returns
        /// without replying.
        /// </summary>
        virtual protected void OnDeleteCustomAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guid") || !message.Args.ContainsKey("audio_id") || !message.Args.ContainsKey("cb_id"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callback = message.Args["cb_id"];
            string guid = message.Args["guid"];
            string audioId = message.Args["audio_id"];
            var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            if (project == null)
            {
                Debuger.Log(LOG_TAG, new string[] { "guid is not equals with current edit dsp" });
                return;
            }
            project.DeleteAudioByID(audioId);
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Replies with the name, id and length of every audio entry in the open project, passed as
        /// an object literal. No open project means no reply.
        /// </summary>
        virtual protected void OnGetDspAudioList(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guid") || !message.Args.ContainsKey("cb_id"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callBack = message.Args["cb_id"];
            string guid = message.Args["guid"];

            var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            if (project == null)
            {
                Debuger.Log(LOG_TAG, new string[] { "guid is not equals with current edit dsp" });
                return;
            }
            List<BRIREREL.BRIRERELScratchProject.CustomAudioAttribute> audioList = project.GetAudioDataList();
            List<VirtualWebAudioNodeMessage> nodeList = new List<VirtualWebAudioNodeMessage>();
            for (int i = 0; i < audioList.Count; ++i)
            {
                var audioNode = new VirtualWebAudioNodeMessage(audioList[i].AudioNmae, audioList[i].AudioID, audioList[i].AudioLength);
                nodeList.Add(audioNode);
            }
            var message2 = new VirtualWebAckMessage(new VirtualWebAudioNodeListDataMessage(nodeList));
            var json  = JsonConvert.SerializeObject(message2);
            string scriptFormat = "jsbridge." + callBack + "(" + json + ");";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Lists the .opus recordings in the data path's "RecordAudio/" folder. Each entry carries
        /// the name without its extension and the duration taken from that name.
        /// </summary>
        virtual protected void OnGetRecordAudioList(VirtualWebMessage message)
        {
            string callBack = "";
            if (message.Args.ContainsKey("cb_id"))
            {
                callBack = message.Args["cb_id"];
            }
            else
            {
                return;
            }
            List<VirtualWebRecordAudioNodeMessage> nodeList = new List<VirtualWebRecordAudioNodeMessage>();
            // Creating the folder is a no-op when it exists and makes the listing below work on
            // first use.
            Directory.CreateDirectory(Common.DataPath + "RecordAudio/");
            DirectoryInfo nodeDir = new DirectoryInfo(Common.DataPath + "RecordAudio/");
            foreach (FileInfo node in nodeDir.GetFiles("*.opus"))
            {
                if (File.Exists(node.FullName))
                {
                    // Replace removes every ".opus" in the name, not only the extension.
                    string fileName = node.Name.Replace(".opus", "");
                    int time = GetTimeFromFileName(fileName);
                    var audioNode = new VirtualWebRecordAudioNodeMessage(fileName, time.ToString());
                    nodeList.Add(audioNode);
                }
            }
            var message1 = new VirtualWebAckMessage(new VirtualWebRecordAudioListDataMessage(nodeList));
            var json = JsonConvert.SerializeObject(message1);
            string scriptFormat = "jsbridge." + callBack + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }
        
        /// <summary>
        /// Imports recordings into the open project as base64 audio nodes, renaming any that clash
        /// with existing names. It acks even when parsing or reading fails, but not when "cb_id" is
        /// missing or no project is open.
        /// </summary>
        virtual protected void OnImportRecordAudio(VirtualWebMessage message)
        {
            
            if (!message.Args.ContainsKey("cb_id"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            
            string callback = message.Args["cb_id"];
            string list = message.Args["list"];
            // Strips the outer brackets so that both "[{...}]" and "{...},{...}" forms end up
            // wrapped once below and parse the same way.
            if (!String.IsNullOrEmpty(list)  && list.Length > 2)
            {
                if (list[0].Equals('['))
                {
                    if (list[list.Length - 1].Equals(']'))
                    {
                        list = list.Substring(1, list.Length - 2);
                    }
                }
            }
            var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            if (project == null)
            {
                Debuger.Log(LOG_TAG, new string[] { "guid is not equals with current edit dsp" });
                return;
            }

            try
            {
                
                // Every key/value pair of every object is flattened, so each value, whatever its
                // key, is treated as a recording name.
                IEnumerable<KeyValuePair<string, string>> pageVal = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>("[" + list + "]").SelectMany(item => item);
                foreach (var val in pageVal)
                {
                    // Names that resolve outside the recordings folder, or files that do not
                    // exist, are skipped without error.
                    string recordFilePath = GetRecordAudioFilePath(val.Value);
                    if (recordFilePath != null && File.Exists(recordFilePath))
                    {
                        FileStream fs = new FileStream(recordFilePath, FileMode.Open);
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, (int)fs.Length);
                        fs.Close();
                        
                        string audioName = val.Value;
                        int similarNameIndex = 0;
                        // Adds a counter until the name is free: if "take" and "take(1)" exist,
                        // the import is named "take(2)".
                        while (AudioNameInProjectsExist(audioName, project))
                        {
                            similarNameIndex++;
                            audioName = String.Format("{0}({1})", val.Value, similarNameIndex);
                        }
                        
                        // The duration comes from the recording's name, and the bytes are stored
                        // as base64 text.
                        project.AddAudioNode(audioName, "opus", GetTimeFromFileName(val.Value).ToString(),Convert.ToBase64String(bytes));
                    }
                }

            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Resolves "&lt;data path&gt;RecordAudio/&lt;name&gt;.opus" to a full path and returns
        /// null unless it still starts with the recordings folder. A name containing "../" that
        /// leaves the folder, or one that makes GetFullPath throw, gives null.
        /// </summary>
        private string GetRecordAudioFilePath(string audioName)
        {
            try
            {
                string baseDir = Path.GetFullPath(Common.DataPath + "RecordAudio/");
                string fullPath = Path.GetFullPath(String.Format("{0}RecordAudio/{1}.opus", Common.DataPath, audioName));
                if (!fullPath.StartsWith(baseDir, StringComparison.Ordinal))
                {
                    return null;
                }
                return fullPath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the project already has an audio node with exactly this name.
        /// </summary>
        private bool AudioNameInProjectsExist(string name, BRIRERELScratchProject project)
        {
            var node = project.GetAudioNode(name);
            if (node != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decodes the chosen audio entry from base64 and asks the player to play it, with progress
        /// sent to the page's "evt" function. An empty entry plays nothing, but the ack is still
        /// sent.
        /// </summary>
        virtual protected void OnPlayCustomAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guid") || !message.Args.ContainsKey("cb_id") || !message.Args.ContainsKey("audio_id") || !message.Args.ContainsKey("evt"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }

            string callback = message.Args["cb_id"];
            string guid = message.Args["guid"];
            string audioId = message.Args["audio_id"];
            string evt = message.Args["evt"];
            var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            if (project == null)
            {
                Debuger.Log(LOG_TAG, new string[] { "guid is not equals with current edit dsp" });
                return;
            }

            string audioData = "";
            string audioType = "";
            audioData = project.GetAudioDataByAudioId(audioId);
            audioType = project.GetAudioDataTypeByAudioId(audioId);
            if (!string.IsNullOrEmpty(audioData))
            {
                var scratchAudio = Convert.FromBase64String(audioData);
                global::System.Action<int> progressCallback = delegate (int progress)
                {
                    string script = "jsbridge." + evt + "(JSON.parse('" + progress.ToString() + "'));";

                    m_webView.EvaluateJS(script);
                };

                // The player receives the stored audio type, the raw bytes and the progress
                // callback through the event system.
                EventMachine.SendEvent(LABEventID.PlayCustomAudio, audioType, scratchAudio, progressCallback);
            }
            
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Plays a recording from the recordings folder as opus with progress to "evt". Read errors
        /// are logged, and the ack is sent either way.
        /// </summary>
        virtual protected void OnPlayRecordAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("cb_id") || !message.Args.ContainsKey("audio_name") || !message.Args.ContainsKey("evt"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }

            string callback = message.Args["cb_id"];
            string audioName = message.Args["audio_name"];
            string evt = message.Args["evt"];
            string recordFilePath = GetRecordAudioFilePath(audioName);
            if (recordFilePath != null && File.Exists(recordFilePath))
            {
                try
                {
                    FileStream fs = new FileStream(recordFilePath, FileMode.Open);
                    byte[] bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, (int)fs.Length);
                    fs.Close();
                    
                    global::System.Action<int> progressCallback = delegate (int progress)
                    {
                        string script = "jsbridge." + evt + "(JSON.parse('" + progress.ToString() + "'));";
    
                        m_webView.EvaluateJS(script);
                    };
                    EventMachine.SendEvent(LABEventID.PlayCustomAudio, "opus", bytes, progressCallback);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Renames an audio entry in the open project. When no project is open it logs an error and
        /// sends no ack.
        /// </summary>
        virtual protected void OnRenameCustomAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guid") || !message.Args.ContainsKey("cb_id") || !message.Args.ContainsKey("audio_id") || !message.Args.ContainsKey("audio_name"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callback = message.Args["cb_id"];
            string guid = message.Args["guid"];
            string audioId = message.Args["audio_id"];
            string newName = message.Args["audio_name"];
            var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            if (project == null)
            {
                Debug.LogError("guid is not equals with current edit dsp");
                return;
            }
            project.ChangeAudioFileName(audioId, newName);
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Stops whatever custom audio is playing; the audio id is checked for presence but does
        /// not pick which sound stops.
        /// </summary>
        virtual protected void OnStopCustomAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guid") || !message.Args.ContainsKey("cb_id") || !message.Args.ContainsKey("audio_id"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callback = message.Args["cb_id"];
            string guid = message.Args["guid"];
            EventMachine.SendEvent(LABEventID.StopCustomAudio);
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Sends the same stop event as OnStopCustomAudio, so stopping a recording also stops any
        /// custom audio.
        /// </summary>
        virtual protected void OnStopRecordAudio(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("audio_name") || !message.Args.ContainsKey("cb_id"))
            {
                VirtualWebAckMessage message1 = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                this.AckMessage(message, message1);
                return;
            }
            string callback = message.Args["cb_id"];
            EventMachine.SendEvent(LABEventID.StopCustomAudio);
            var ackMessage = new VirtualWebAckMessage();
            var json = JsonConvert.SerializeObject(ackMessage);
            string scriptFormat = "jsbridge." + callback + "(JSON.parse('" + json + "'));";
            m_webView.EvaluateJS(scriptFormat);
        }

        /// <summary>
        /// Routes a booked event's arguments to its push method. It returns true for any booked
        /// type, including the two that have no action here.
        /// </summary>
        virtual protected bool OnReceiveSubscribedEvent(WebViewSubscribeEventType eventType, params object[] args)
        {
            // Checked again because overrides and callers may reach this without going through
            // UpdateSubscribedEvent.
            if (!m_subscribedMap.ContainsKey(eventType))
            {
                return false;
            }

            switch (eventType)
            {
                case WebViewSubscribeEventType.RobotBatteryPercent:
                    OnGetBatteryPercent(args);
                    break;
                case WebViewSubscribeEventType.RobotSignalQuality:
                    OnGetSignalQuality(args);
                    break;
                case WebViewSubscribeEventType.GamePadBatteryPercent:
                    OnGetGamePadBatteryPercent(args);
                    break;
                case WebViewSubscribeEventType.RobotConnection:
                    OnGetSystemConnection(args);
                    break;
                case WebViewSubscribeEventType.RobotConnectionType:
                    OnGetConnectionMode(args);
                    break;
                case WebViewSubscribeEventType.ToastInfo:
                    OnGetWebToast(args);
                    break;
                case WebViewSubscribeEventType.OuputInfo:
                    OnGetScratchOutputInfo(args);
                    break;
                case WebViewSubscribeEventType.OnlineModules:
                    OnGetOnlineModules(args);
                    break;
                // These two types produce no script here; OnReceiveDsp and OnEnterProgramList are
                // separate virtual methods.
                case WebViewSubscribeEventType.OnReceiveDsp:
                    break;
                case WebViewSubscribeEventType.OnEnterProgramList:
                    break;
            }

            return true;
        }
        
        /// <summary>
        /// Expects a bool in args[0]. When the app goes to the background, the page is told to show
        /// its failed-input toast.
        /// </summary>
        private void OnInBackground(params object[] args)
        {
            bool isInBackgROund = (bool) args[0];
            if(isInBackgROund)
            {
                m_webView.EvaluateJS("jsbridge.toastFailedInput();");
            }
        }

        /// <summary>
        /// Feeds one fixed import message through OnImportRecordAudio, as if the page had sent it.
        /// </summary>
        private void OnTestURL(params object[] args)
        {
            OnImportRecordAudio(new VirtualWebMessage("control://importRecordAudio?&list=%5B%7B%22audio_name%22%3A%221586482597_60%22%7D%5D&cb_id=importRecordAudio9080837790"));
        }

        /// <summary>
        /// Pushes the battery percent to the booked function. args[0] must be a boxed int, or the
        /// unboxing cast throws.
        /// </summary>
        virtual protected void OnGetBatteryPercent(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            int percent = (int)args[0];
            string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.RobotBatteryPercent] + "(" + percent.ToString() + ");";

            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// Converts the device enum list in args[0] to its integer values and pushes them as a JSON
        /// array.
        /// </summary>
        virtual protected void OnGetOnlineModules(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }
            var deviceList = (List<BRIRERELRobotDeviceType>)args[0];
            List<int> deviceIntList= new List<int>();
            for (int i = 0; i < deviceList.Count; i++)
            {
                deviceIntList.Add((int) deviceList[i]);
            }
            var json = JsonConvert.SerializeObject(deviceIntList);
            string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.OnlineModules] + "(" + json + ");";
            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// args[0] must be a boxed long, which the gamepad query above supplies; a boxed int would
        /// fail this cast.
        /// </summary>
        virtual protected void OnGetGamePadBatteryPercent(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            long percent = (long)args[0];
            string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.GamePadBatteryPercent] + "(" + percent.ToString() + ");";

            m_webView.EvaluateJS(script);
            Debuger.Log(LOG_TAG, new String[] { "js:" + script });
        }

        /// <summary>
        /// Turns a 0–100 quality into a level: 0 stays 0, and otherwise the level is quality / 20 +
        /// 1. For example, 1 becomes 1, 45 becomes 3, 99 becomes 5 and 100 becomes 6.
        /// </summary>
        virtual protected void OnGetSignalQuality(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            int signalQuanlity = (int)args[0];
            int signalLevel = 0;
            if (signalQuanlity == 0)
            {
                signalLevel = 0;
            }
            else
            {
                signalLevel = signalQuanlity / (100 / 5) + 1; // 0-100
            }

            string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.RobotSignalQuality] + "(" + signalLevel.ToString() + ");";

            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// A disconnect is pushed at once as 0. A connect waits for a link-mode query and pushes 2
        /// for mode 2 and 1 for anything else. Each path also updates CurrentConnectType, which
        /// fires the change hook.
        /// </summary>
        virtual protected void OnGetSystemConnection(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            bool CONNECTED = (bool)args[0];
            int connecteState = 0;

            if (CONNECTED)
            {
                Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkMode, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        // 0：未连接；1：WIFI；2：WIFI DIRECT；
                        int connectionType = result.Value.IntValue;
                        int systemConnectionType = 1;
                        if (connectionType == 2)
                        {
                            systemConnectionType = 2;
                        }
                        // Set inside the asynchronous callback, so the hook runs when the query
                        // completes, not when the connect event arrives.
                        this.CurrentConnectType = (WebViewConnectionType)systemConnectionType;

                        string resultScript = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.RobotConnection] + "(" + systemConnectionType.ToString() + ");";
                        Debuger.Log(LOG_TAG, new string[] { "lab : " + this.GetType().FullName + " update connection status : " + resultScript});
                        m_webView.EvaluateJS(resultScript);
                    }
                });
            }
            else
            {
                string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.RobotConnection] + "(" + connecteState.ToString() + ");";

                this.CurrentConnectType = (WebViewConnectionType)connecteState;

                Debuger.Log(LOG_TAG, new string[] { "lab : " + this.GetType().FullName + " update connection status : " + script });
                m_webView.EvaluateJS(script);
            }
        }

        /// <summary>
        /// Maps link mode 2 to 2 and every other mode, including 0, to 1. The value goes to the
        /// RobotConnection function, which shares its name with RobotConnectionType when both were
        /// booked together.
        /// </summary>
        virtual protected void OnGetConnectionMode(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            int connectionType = (int)args[0];
            int systemConnectionType = 1;
            if (connectionType == 2)
            {
                systemConnectionType = 2;
            }
            this.CurrentConnectType = (WebViewConnectionType)systemConnectionType;

            string script = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.RobotConnection] + "(" + systemConnectionType.ToString() + ");";
            Debuger.Log(LOG_TAG, new string[] { "lab : " + this.GetType().FullName + " update connection status : " + script });
            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// Needs a toast type and text in args[0] and args[1]. It always calls jsbridge.toast,
        /// whatever function name was booked.
        /// </summary>
        virtual protected void OnGetWebToast(params object[] args)
        {
            if (args.Length <= 1)
            {
                return;
            }

            int type = (int)args[0];
            string content = (string)args[1];
            var toastInfoParam = new ToastInfoParam();
            toastInfoParam.type = type;
            toastInfoParam.content = content;
            string jsonData = JsonConvert.SerializeObject(toastInfoParam);
            string script = "jsbridge.toast(" + jsonData + ");";

            Debuger.Log(LOG_TAG, new string[] { "lab : OnGetWebToast : " + script });
            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// Needs type, level and text in args[0] to args[2]. The entry is only queued here;
        /// UpdateScratchOutputInfo sends it.
        /// </summary>
        virtual protected void OnGetScratchOutputInfo(params object[] args)
        {
            if (args.Length <= 2)
            {
                return;
            }

            int type = (int)args[0];
            int level = (int)args[1];
            string content = (string)args[2];
            var toastInfoParam = new ScratchOuputInfoParam();
            toastInfoParam.type = type;
            toastInfoParam.level = level;
            toastInfoParam.content = content;
            string jsonData = JsonConvert.SerializeObject(toastInfoParam);

            // Queued entries are sent together on the next flush, so bursts of output cost one
            // script call.
            mScratchOutputInfos.Add(jsonData);
        }

        /// <summary>
        /// Every 0.2 s, sends all queued entries in one "jsbridge.printMessage([...]);" call and
        /// empties the queue. Two entries give "jsbridge.printMessage([a,b]);", and an empty queue
        /// sends nothing.
        /// </summary>
        IEnumerator UpdateScratchOutputInfo()
        {
            while(true)
            {
                if (mScratchOutputInfos.Count > 0)
                {
                    StringBuilder outputInfoUpdateScriptBuilder = new StringBuilder();
                    outputInfoUpdateScriptBuilder.Append("jsbridge.printMessage([");
                    for (int i = 0; i < mScratchOutputInfos.Count; ++i)
                    {
                        outputInfoUpdateScriptBuilder.Append(mScratchOutputInfos[i]);
                        if (i < mScratchOutputInfos.Count - 1)
                        {
                            outputInfoUpdateScriptBuilder.Append(",");
                        }
                    }
                    outputInfoUpdateScriptBuilder.Append("]);");
                    UnityEngine.Debug.Log(outputInfoUpdateScriptBuilder);
                    m_webView.EvaluateJS(outputInfoUpdateScriptBuilder.ToString());

                    // Clearing after the send means entries added in the same frame are sent once
                    // and not repeated.
                    mScratchOutputInfos.Clear();
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
        
        /// <summary>
        /// Tells the page a project arrived. Block projects are labelled "Scratch" and every other
        /// code type "Python", sent with the project's GuidNum.
        /// </summary>
        virtual protected void OnReceiveDsp(params object[] args)
        {
            if (args.Length == 0)
            {
                return;
            }
            var project = (BRIRERELScratchProject)args[0];
            string dspType;
            if (project.CodeType == DspCodeType.BLOCK_SCRATCH)
            {
                dspType = "Scratch";
            }
            else
            {
                dspType = "Python";
            }
            var param = new VirtualWebAckDownloadDspMessage(project.GuidNum, dspType);
            var ackMessage = new VirtualWebAckMessage(param);
            var json = JsonConvert.SerializeObject(ackMessage);
            string script = "jsbridge.onReceiveDsp(" +
                            json + ");";
            Debug.Log(script);
            m_webView.EvaluateJS(script);
        }

        virtual protected void OnEnterProgramList(params object[] args)
        {
            string script = "jsbridge.enterProgramList();";
            Debug.Log(script);
            m_webView.EvaluateJS(script);
        }

        /// <summary>
        /// Called from the CurrentConnectType setter; the base version does nothing.
        /// </summary>
        virtual protected void OnConnectionTypeChanged(WebViewConnectionType connectionType)
        {

        }

        /// <summary>
        /// Reads the duration that follows the first underscore in a file name, after removing any
        /// folder and extension. "dir/rec_42.opus" gives 42, while names with no underscore, a
        /// leading underscore or a non-numeric tail give 1.
        /// </summary>
        private int GetTimeFromFileName(string filename)
        {
            string name = filename.Replace('\\', '/');
            int nameStart = name.LastIndexOf('/');
            int nameEnd = name.LastIndexOf('.');
            // Trimming happens only when there is text between the last slash and the last dot. A
            // bare name with neither is kept whole.
            if (nameEnd - nameStart - 1 > 0)
                name = name.Substring(nameStart+1,nameEnd-nameStart-1);

            int time = 1;
            int splitIndex = name.IndexOf('_');
            if (splitIndex <= 0 || splitIndex + 1 >= name.Length)
                return time;

            // TryParse leaves 0 in time on failure, so the default of 1 is restored.
            if (!int.TryParse(name.Substring(splitIndex + 1), out time))
                time = 1;
            return time;
        }
    }
}
