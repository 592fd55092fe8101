/*
 * Runs a robot serial number's activation in two stages. First, a request from the native bridge
 * goes to an activation server as a form POST signed with HMAC-SHA1. Then the server's result is
 * sent back to the device. OnEventCallback records the current serial number, and on the main
 * thread it starts foreground or background activation or applies device status reports. The
 * caller drives foreground activation with StartServerActivate and then StartRobotActivate, and
 * reports progress through errorCode and the two completion flags. Background activation caches
 * each serial number's request and result as JSON in player prefs, retries unanswered requests
 * when the internet becomes reachable, and reports through OnOfflineActivateStatusChanged.
 */
using System;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using BRIREREL.Base.Service;
using Newtonsoft.Json;
using BRIREREL.Robot.Service.Internal;
using BRIREREL.Robot.Service;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Linq;
using BRIREREL.Foundations;
using COMMON;
using Base.AppService;
using ValnoRex;
using BRIREREL.Base.Service.Internal;
using UnityEngine;
using Module.RobotFactory.System;

#pragma warning disable 649

namespace BRIREREL.Activation
{
    /// <summary>
    /// The constructor registers this handler with the bridge and subscribes it to reachability
    /// changes. Destroy must be called to undo those steps and delete the coroutine helper.
    /// </summary>
    public class BRIRERELRobotActivationHandler : IEventHandler
    {
        /// <summary>
        /// Player-prefs key for the JSON-serialised serial-number cache. Changing it leaves entries
        /// saved under the old key unread.
        /// </summary>
        private const string ACTIVATION_CACHE_KEY = "5ef31196-526f-11e8-9c2d-fa7ae01bbebc";

        /// <summary>
        /// Raised with the current serial number when the device asks for foreground activation,
        /// unless a robot stage is already running.
        /// </summary>
        public event Action<string> OnRecvRobotActivationRequest;

        /// <summary>
        /// Reports progress as a status plus a readable message. Background steps raise it, and so
        /// does every server request sent and every server success received, in either mode.
        /// </summary>
        public event Action<BRIRERELOfflineActivateStatus, string> OnOfflineActivateStatusChanged;

        /// <summary>
        /// Serial number the bridge last announced. Status updates and foreground requests refer to
        /// it, and the Start methods stop with ActivationRequestNotExist while it is null or empty.
        /// </summary>
        private string m_CurrentSerialNumber = null;

        /// <summary>
        /// Server result for the current serial number in foreground mode. StartServerActivate
        /// clears it, OnServerActivateSucceeded fills it, and StartRobotActivate requires it.
        /// </summary>
        private string m_CurrentActivationResult = null;

        /// <summary>
        /// Background cache keyed by serial number. Each entry holds the request and the server
        /// result, which stays empty until the server answers. LoadFromCache replaces the whole
        /// dictionary.
        /// </summary>
        private Dictionary<string, BRIRERELActivationMessage> m_Cache = new Dictionary<string, BRIRERELActivationMessage>();

        private CoroutineTool mCoroutineTool = null;

        /// <summary>
        /// Handle of the running timeout coroutine, kept so that a device status report can stop it
        /// early.
        /// </summary>
        private Coroutine mCoroutine = null;

        /// <summary>
        /// Set true whenever the server stage ends, whether it succeeds, fails or is skipped. Read
        /// errorCode to tell which.
        /// </summary>
        public bool isServerActivateCompleted { get; internal set; }

        /// <summary>
        /// Set true when the robot stage ends: by a status report, a timeout, a cancel, or a guard
        /// in StartRobotActivate.
        /// </summary>
        public bool isRobotActivateCompleted { get; internal set; }

        /// <summary>
        /// Foreground state. It is ServerActivating or RobotActivating while a stage runs, None on
        /// success or after cancel, and otherwise the failure reason. Both Start methods use it to
        /// keep the stages from overlapping.
        /// </summary>
        public RMActivationErrorCode errorCode { get; set; }

        /// <summary>
        /// Built on first use by GetErrorDesc.
        /// </summary>
        private Dictionary<int, string> m_ErrorDict = null;

        /// <summary>
        /// Pending HTTP requests, each tagged with its serial number. StartServerActivation checks
        /// it to avoid a second request for the same serial number, and OnHttpServiceCompleted
        /// removes each entry.
        /// </summary>
        private List<BRIRERELHttpService> mHttpServices = new List<BRIRERELHttpService>();

        /// <summary>
        /// True while the latest device request was a foreground one. DoBackgroundActivation clears
        /// it, and a RequestForegroundActivate status sets it again. It decides which path server
        /// callbacks and device statuses take.
        /// </summary>
        private bool m_IsMainActivation = true;

        /// <summary>
        /// Order matters here. The cache is loaded first, because the OnServerReachabilityChanged
        /// call at the end immediately replays cached requests that have no result yet.
        /// </summary>
        public BRIRERELRobotActivationHandler()
        {
            mCoroutineTool = CoroutineTool.CreateCoroutineTool(typeof(BRIRERELRobotActivationHandler).Name);

            LoadFromCache();

            BRIRERELUnityBridge.Instance().RegisterEventHandler(this, BRIRERELUnityEventType.RoboMaster);

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster);
            // The app version string is the payload of the activation metadata event.
            var jsonString = Application.version;
            evt.ResetSubType((uint)BRIRERELActivationEventSubTypes.SetActivateMetaData);
            BRIRERELUnityBridge.Instance().SendEvent(evt, jsonString);

            BRIRERELNetworkManager.DefaultManager ().OnReachabilityChanged += OnServerReachabilityChanged;
            // Called once with the current reachability, so pending cached requests are retried at
            // startup and not only on the next change.
            OnServerReachabilityChanged (BRIRERELNetworkManager.DefaultManager ().InternetReachable);
        }

        /// <summary>
        /// Reverses the constructor's registrations and also stops any command-service listening.
        /// The handler should not be used after this.
        /// </summary>
        public void Destroy()
        {
            CoroutineTool.DeleteCoroutineTool(mCoroutineTool);

            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnServerReachabilityChanged;

            BRIRERELUnityBridge.Instance().UnregisterEventHandler(this);

            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        /// <summary>
        /// Starts the server stage of foreground activation. Called while errorCode is
        /// RobotActivating, it only marks the server stage complete and leaves errorCode alone.
        /// Called while ServerActivating, it returns, so a running stage is not restarted.
        /// </summary>
        public void StartServerActivate()
        {
            if (errorCode == RMActivationErrorCode.RobotActivating)
            {
                isServerActivateCompleted = true;
                return;
            }

            if (errorCode == RMActivationErrorCode.ServerActivating)
            {
                return;
            }

            // The state is set to running before the serial number is checked. If the number is
            // missing, the stage ends with ActivationRequestNotExist and the completed flag set.
            errorCode = RMActivationErrorCode.ServerActivating;
            isServerActivateCompleted = false;

            if (string.IsNullOrEmpty(m_CurrentSerialNumber))
            {
                isServerActivateCompleted = true;
                errorCode = RMActivationErrorCode.ActivationRequestNotExist;
                return;
            }

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: User Send Activation Request To Server ");               

            // Clears the previous result so that StartRobotActivate cannot forward a stale one
            // from an earlier run.
            m_CurrentActivationResult = null;
            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.StartServerActivation);
            BRIRERELUnityBridge.Instance().SendEvent(evt);
        }

        /// <summary>
        /// Second foreground stage: sends the stored server result to the device and starts a
        /// five-second timeout. Its guards mirror StartServerActivate, so during a server stage it
        /// only marks itself complete.
        /// </summary>
        public void StartRobotActivate()
        {
            if (errorCode == RMActivationErrorCode.ServerActivating)
            {
                isRobotActivateCompleted = true;
                return;
            }

            if (errorCode == RMActivationErrorCode.RobotActivating)
            {
                return;
            }

            errorCode = RMActivationErrorCode.RobotActivating;
            isRobotActivateCompleted = false;

            if (string.IsNullOrEmpty(m_CurrentSerialNumber))
            {
                errorCode = RMActivationErrorCode.ActivationRequestNotExist;
                isRobotActivateCompleted = true;
                return;
            }

            // Needs a successful server stage first, because only OnServerActivateSucceeded sets
            // m_CurrentActivationResult.
            if (string.IsNullOrEmpty(m_CurrentActivationResult))
            {
                errorCode = RMActivationErrorCode.ActivationResultNotExist;
                isRobotActivateCompleted = true;
                return;
            }

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: User Send Activation Result To Device ");

            DoRobotActivateWithResult(m_CurrentActivationResult);

            // UpdateActivationStatus stops this timer when the device reports a status. Otherwise,
            // after five seconds it turns the stage into RobotActivateTimeout.
            mCoroutine = mCoroutineTool.StartCoroutine(ActivateTimeoutTimer());
        }

        /// <summary>
        /// Resets foreground state to idle and marks both stages complete so that waiting callers
        /// see an end. The bridge is told to cancel with a null payload.
        /// </summary>
        public void CancelRobotActivate()
        {
            errorCode = RMActivationErrorCode.None;
            isRobotActivateCompleted = true;
            isServerActivateCompleted = true;

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.CancelUserActivate);
            BRIRERELUnityBridge.Instance().SendEvent(evt, (string)null);

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Cancel Activate... ");
        }

        public string GetSerialNumber()
        {
            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: GetSerialNumber SN = " + m_CurrentSerialNumber);
            return m_CurrentSerialNumber;
        }

        /// <summary>
        /// Forwards the token to the bridge. Only the call is logged, never the token itself.
        /// </summary>
        public void SetUserToken(string token)
        {
            Debuger.Log(LogShowType.I, "RobotActivation: SetUserToken");

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.SetUserToken);
            BRIRERELUnityBridge.Instance().SendEvent(evt, token);
        }

        public void SetFirmwarePackageVersion(string version)
        {
            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: SetFirmwarePackageVersion " + version);

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.SetFirmwarePackageVersion);
            BRIRERELUnityBridge.Instance().SendEvent(evt, version);
        }

        public void SetProductType(string productType)
        {
            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: SetProductType " + productType);

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.SetProductType);
            BRIRERELUnityBridge.Instance().SendEvent(evt, productType);
        }

        /// <summary>
        /// Applies a device status to the active mode. A foreground request drops any cached entry
        /// for this serial number and switches to foreground mode. Other statuses end a running
        /// foreground robot stage, or in background mode are passed to
        /// OnOfflineActivateStatusChanged.
        /// </summary>
        private void UpdateActivationStatus(RMActivationStatus status)
        {
            if (string.IsNullOrEmpty(m_CurrentSerialNumber))
            {
                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Update Activation Status, SN is Empty, Skip handle status " + status);
                return;
            }

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Update Activation Status " + status);

            // This removal is not followed by SaveToCache, so the stored copy changes only at the
            // next save.
            if (status == RMActivationStatus.RequestForegroundActivate)
            {
                if (m_Cache.ContainsKey(m_CurrentSerialNumber))
                {
                    m_Cache.Remove(m_CurrentSerialNumber);
                }
                m_IsMainActivation = true;

                // Skipped while a robot stage is running, so the caller's current attempt is not
                // restarted.
                if (errorCode != RMActivationErrorCode.RobotActivating && null != OnRecvRobotActivationRequest)
                {
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: OnRecvRobotActivationRequest SN = " + m_CurrentSerialNumber);
                    OnRecvRobotActivationRequest(m_CurrentSerialNumber);
                }
            }
            else
            {
                if (m_IsMainActivation)
                {
                    // In foreground mode, statuses that arrive outside a robot stage are ignored.
                    // For example, ActivateTargetChanged during RobotActivating ends the stage
                    // with RobotChanged, and any status not listed gives Unknown.
                    if (errorCode == RMActivationErrorCode.RobotActivating)
                    {
                        if (status == RMActivationStatus.RobotActivateSucceeded)
                        {
                            errorCode = RMActivationErrorCode.None;
                        }
                        else if (status == RMActivationStatus.ActivationDataInvalid)
                        {
                            errorCode = RMActivationErrorCode.RobotActivateDataError;
                        }
                        else if (status == RMActivationStatus.RobotActivateFailed)
                        {
                            errorCode = RMActivationErrorCode.RobotActivateFailed;
                        }
                        else if (status == RMActivationStatus.ActivateTargetChanged)
                        {
                            errorCode = RMActivationErrorCode.RobotChanged;
                        }
                        else
                        {
                            errorCode = RMActivationErrorCode.Unknown;
                        }

                        isRobotActivateCompleted = true;

                        // Stops the five-second timer so that it cannot replace this result with
                        // RobotActivateTimeout.
                        if (null != mCoroutine)
                        {
                            mCoroutineTool.StopCoroutine(mCoroutine);
                            mCoroutine = null;
                        }
                    }
                }
                else
                {
                    // Background success: the cached entry is no longer needed and is deleted. The
                    // cache is saved only if an entry was actually removed.
                    if (status == RMActivationStatus.RobotActivateSucceeded)
                    {
                        if (m_Cache.ContainsKey(m_CurrentSerialNumber))
                        {
                            m_Cache.Remove(m_CurrentSerialNumber);
                            SaveToCache();
                        }
                        UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateSuccess, "Robot: Activate Success, SN = " + m_CurrentSerialNumber);
                    }
                    else if (status == RMActivationStatus.RobotActivateFailed)
                    {
                        UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateFailed, "Robot: Activate Failed, SN = " + m_CurrentSerialNumber);
                    }
                    else
                    {
                        UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateFailed, "Robot: Activate Failed, Status = " + status);
                    }
                }
            }
        }

        /// <summary>
        /// Foreground requests skip the cache and always go to StartServerActivation, which still
        /// refuses a second request for a serial number already pending.
        /// </summary>
        private void DoForegroundActivation(string request)
        {
            StartServerActivation (m_CurrentSerialNumber, request);
        }

        /// <summary>
        /// Background path. If the device sends the same request again, a cached server result is
        /// reused. Otherwise the request is recorded and sent to the server when online. For
        /// example, with {request R, result X} cached, R again sends X straight to the device with
        /// no HTTP call, while a new R2 replaces R and blanks the result.
        /// </summary>
        private void DoBackgroundActivation(string request)
        {
            if (false == GetBackgroundActivateEnabled ()) {
                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Background Activate Disabled!");
                return;
            }

            // Switches to background mode first, so that server responses and status reports for
            // this request take the offline path.
            m_IsMainActivation = false;

            UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateRecvRequest, "Robot: Recv Activate Request, SN = " + m_CurrentSerialNumber);

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Do Background Activation, SN = " + m_CurrentSerialNumber);

            if (m_Cache.ContainsKey(m_CurrentSerialNumber))
            {
                var msg = m_Cache[m_CurrentSerialNumber];
                if (msg.request == request)
                {
                    // A matching request that has no result yet falls through to the server call
                    // below.
                    if (!string.IsNullOrEmpty(msg.result))
                    {
                        DoRobotActivateWithResult(msg.result);
                        return;
                    }
                }
                else
                {
                    msg.request = request;
                    msg.result = "";
                    SaveToCache();
                }
            }
            else
            {
                var msg = new BRIRERELActivationMessage();
                msg.request = request;
                msg.result = "";
                m_Cache[m_CurrentSerialNumber] = msg;
                SaveToCache();
            }

            // When offline, the request stays cached until OnServerReachabilityChanged sees the
            // internet become reachable.
            if (BRIRERELNetworkManager.DefaultManager().InternetReachable)
            {
                StartServerActivation(m_CurrentSerialNumber, request);
            }
        }

        /// <summary>
        /// Called by the bridge for every event. Non-matching types are ignored. Payloads are
        /// copied out of the native pointer before work is sent to the main thread, but the serial
        /// number is assigned right here on the calling thread.
        /// </summary>
        public void OnEventCallback(BRIRERELUnityEvent e, IntPtr data, int length, ulong tag)
        {
            BRIRERELUnityEventType type = e.Type;
            if (type != BRIRERELUnityEventType.RoboMaster)
            {
                return;
            }

            // The event's unsigned subtype is cast through int to the activation subtype enum.
            // Unknown values reach the default branch.
            BRIRERELActivationEventSubTypes subtype = (BRIRERELActivationEventSubTypes)(int)e.SubType;
            switch (subtype)
            {
                case BRIRERELActivationEventSubTypes.RequestForegroundActivate:
                {
                    var request = BRIRERELTextCoding.StringFromPtr(data);
                    MonoSingleton <BRIREREL.Foundations.BRIRERELThreading>.Instance
                    .DispatchOnMainThread(() => {
                        DoForegroundActivation(request);
                    });
                }
                    break;
                case BRIRERELActivationEventSubTypes.RequestBackgroundActivate:
                {
                    var request = BRIRERELTextCoding.StringFromPtr(data);
                    MonoSingleton <BRIREREL.Foundations.BRIRERELThreading>.Instance
                    .DispatchOnMainThread(() => {
                        DoBackgroundActivation(request);;
                    });
                }
                    break;
                case BRIRERELActivationEventSubTypes.ActivationSerialNumber:
                    m_CurrentSerialNumber = BRIRERELTextCoding.StringFromPtr(data);
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: RecvActiationSerialNumber SN = " + m_CurrentSerialNumber);
                    break;
                case BRIRERELActivationEventSubTypes.RobotActivationStatus:
                {
                    // The status payload is a 32-bit integer read from the pointer and cast to
                    // RMActivationStatus.
                    int val = Marshal.ReadInt32(data);
                    RMActivationStatus pStatus = (RMActivationStatus)val;
                    MonoSingleton <BRIREREL.Foundations.BRIRERELThreading>.Instance
                    .DispatchOnMainThread(() => {
                        UpdateActivationStatus(pStatus);
                    });
                }
                    break;
                case BRIRERELActivationEventSubTypes.RobotActivateRequestCompleted:
                {
                        // The completion code is passed unchanged to the event machine as
                        // Event_CrossActivateResult.
                        int val = Marshal.ReadInt32(data);
                        MonoSingleton <BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                        {
                            EventMachine.SendEvent(FactoryEventID.Event_CrossActivateResult, val);
                        });
                }
                    break;                
                default:
                    break;
            }
        }

        /// <summary>
        /// When connectivity returns, a server request is sent for each cached serial number that
        /// still has no result. StartServerActivation skips numbers already pending. Losing
        /// connectivity does nothing.
        /// </summary>
        public void OnServerReachabilityChanged(bool reachable)
        {
            if (false == GetBackgroundActivateEnabled ()) {
                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Background Activate Disabled!");
                return;
            }

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Reachable Changed: " + reachable);

            if (reachable)
            {
                foreach (var kvPair in m_Cache)
                {
                    string sn = kvPair.Key;
                    var msg = kvPair.Value;

                    if (string.IsNullOrEmpty(msg.result))
                    {
                        StartServerActivation(sn, msg.request);
                    }
                }
            }
        }

        /// <summary>
        /// In background mode, this send is also reported as OfflineActivateSendResult before the
        /// result goes to the bridge.
        /// </summary>
        private void DoRobotActivateWithResult(string result)
        {
            if (m_IsMainActivation == false)
            {
                UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateSendResult, "Robot: Send Activate Result To Device, SN = " + m_CurrentSerialNumber);
            }

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Send activation Result to robot = " + result);

            var evt = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)BRIRERELActivationEventSubTypes.StartRobotActivtion);
            BRIRERELUnityBridge.Instance().SendEvent(evt, result);
        }

        /// <summary>
        /// Signs the text "data=" plus info with HMAC-SHA1, keyed by the ASCII bytes of the
        /// activation security key, and returns 40 uppercase hex characters. For example, a digest
        /// starting 0x1A, 0x2B becomes "1A2B…" once BitConverter's dashes are removed. Non-ASCII
        /// characters become '?' before hashing.
        /// </summary>
        private string GetHMAC(string info)
        {
            var key = BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.ActivateSecurity);
            var text = "data=" + info;
            var rawKey = Encoding.ASCII.GetBytes(key);
            return BitConverter.ToString(new HMACSHA1(rawKey).ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToUpper();
        }

        /// <summary>
        /// Allows at most one pending request per serial number by comparing each service's Tag
        /// with sn. The body is the form field data=request, which is the same text GetHMAC signs.
        /// </summary>
        private void StartServerActivation(string sn, string request)
        {
            // SN重复的不开启新的任务
            foreach (var service in mHttpServices)
            {
                if (service.Tag == sn)
                {
                    return;
                }
            }

            var parameters = new Dictionary<string, string>();
            parameters["data"] = request;

            var signature = GetHMAC(request);

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Start Server Activation SN = " + sn + "  Request = " + request + "  Signature = " + signature);

            // The message names m_CurrentSerialNumber, which can differ from sn when cached
            // entries are retried.
            UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateSendRequest, "Robot: Send Activate Request To Server, SN = " + m_CurrentSerialNumber);

            // NetworkConst.isDebug selects which activation URL is used.
            var httpService = new BRIRERELHttpService(BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.RobotActivation, NetworkConst.isDebug));
            httpService.SendParams = parameters;
            httpService.Tag = sn;
            httpService.ContentType = "application/x-www-form-urlencoded";
            httpService.Signature = GetHMAC(request);
            httpService.Method = "POST";
            httpService.OnHttpCompleted += OnHttpServiceCompleted;
            httpService.Start();

            mHttpServices.Add(httpService);
        }

        /// <summary>
        /// Turns an HTTP outcome into success or an error code. A transport success with a
        /// non-empty body must be a JSON object whose "status" is 200 and whose "message" holds the
        /// result. Any other status becomes ServerRequestParamError with text from GetErrorDesc, so
        /// {"status":"1105"} gets the 1105 description.
        /// </summary>
        private void OnHttpServiceCompleted(BRIRERELHttpService service, BRIRERELHttpError error, string message)
        {
            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Http Completed With Result: " + message + "  Error: " + error);
            // The service is removed before handling, so any callback below can start a new
            // request for the same serial number.
            service.Destroy();

            if (mHttpServices.Contains(service))
            {
                mHttpServices.Remove(service);
            }

            if (error == BRIRERELHttpError.None && !string.IsNullOrEmpty(message))
            {
                Dictionary<string, string> responseDict = null;
                // Any parse failure, including a non-numeric status rejected by int.Parse, lands
                // in the catch and is reported as ServerResponseDataError.
                try
                {
                    responseDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(message);

                    if (null != responseDict)
                    {
                        if (responseDict.ContainsKey("status"))
                        {
                            string statuStr = responseDict["status"];
                            int status = int.Parse(statuStr);
                            if (status == 200)
                            {
                                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Activation Response Parse Succeeded: " + message + " SN = " + service.Tag);
                                if (responseDict.ContainsKey("message"))
                                {
                                    string messageStr = responseDict["message"];
                                    OnServerActivateSucceeded(service.Tag, messageStr);
                                }
                            }
                            else
                            {
                                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Activation Response Parse Error: status = " + statuStr + " message = " + message + " SN = " + service.Tag);
                                OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerRequestParamError, GetErrorDesc(status));
                            }
                        }
                        else
                        {
                            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Activation Response Not contain status key !!! " + message + " SN = " + service.Tag);
                            OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerResponseDataError, "Server Activation Response Not contain status key ");
                        }
                    }
                    else
                    {
                        Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server activation response parse error, null!");
                        OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerResponseDataError, "Server activation response parse error, null!");
                    }
                }catch (Exception)
                {
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server activation response parse error, Not json data! SN = " + service.Tag + "  Message = " + message);
                    OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerResponseDataError, "Server activation response parse error, Not json data!");
                }
            }
            else
            {
                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Activation Response Error: " + message + " SN = " + service.Tag);
                // Transport failures map by kind: ServerError to ServerActivateFailed,
                // NetworkError to ServerNotReachable, and anything else to ServerUnknownError.
                // Each carries the raw message.
                if (error == BRIRERELHttpError.ServerError)
                {
                    OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerActivateFailed, message);
                }
                else if (error == BRIRERELHttpError.NetworkError)
                {
                    OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerNotReachable, message);
                }
                else
                {
                    OnServerActivateFailed(service.Tag, RMActivationErrorCode.ServerUnknownError, message);
                }
            }
        }

        /// <summary>
        /// In foreground mode, a result for the current serial number completes the server stage
        /// and is kept for StartRobotActivate. Otherwise it is stored in the cache and, if it
        /// belongs to the current robot, sent straight to the device.
        /// </summary>
        private void OnServerActivateSucceeded(string sn, string result)
        {
            UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateRecvResult, "Robot: Recv Activate Result From Server, SN = " + sn);

            bool currentTarget = (m_CurrentSerialNumber == sn) ? true : false;

            if (m_IsMainActivation && currentTarget)
            {
                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Server Activate Succeeded!");
                m_CurrentActivationResult = result;
                errorCode = RMActivationErrorCode.None;
                isServerActivateCompleted = true;
            }
            else
            {
                if (m_Cache.ContainsKey(sn))
                {
                    // Only serial numbers already in the cache get the result, but the cache is
                    // saved either way.
                    m_Cache[sn].result = result;
                }
                SaveToCache();

                Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Activation result Saved");

                if (currentTarget)
                {
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Activation result is current activation");
                    DoRobotActivateWithResult(result);
                }
            }
        }

        /// <summary>
        /// In foreground mode, only a failure for the current serial number changes errorCode. In
        /// background mode, parameter and response-data errors evict the cache entry so it is not
        /// retried, while network and server errors keep it for the next reachability change.
        /// </summary>
        private void OnServerActivateFailed(string sn, RMActivationErrorCode code, string message)
        {
            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: OnServerActivateFailed SN = " + sn + "  ErrorCode = " + code + "  Message = " + message);
            if (m_IsMainActivation)
            {
                if (sn == m_CurrentSerialNumber)
                {
                    errorCode = code;
                    isServerActivateCompleted = true;
                }
            }
            else
            {
                UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus.OfflineActivateRecvResult, "Robot: Server Activate Failed, SN = " + sn + " Code = " + code + " Message = " + message);

                if (code == RMActivationErrorCode.ServerRequestParamError
                    || code == RMActivationErrorCode.ServerResponseDataError)
                {
                    if (m_Cache.ContainsKey(sn))
                    {
                        m_Cache.Remove(sn);
                        SaveToCache();
                    }
                }
            }
        }

        /// <summary>
        /// Called from the constructor. An empty stored value keeps the empty dictionary, and JSON
        /// that fails to load is logged and replaced with an empty one.
        /// </summary>
        private void LoadFromCache()
        {
            var value = BRIRERELPlayerPrefs.GetString(ACTIVATION_CACHE_KEY);
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    m_Cache = JsonConvert.DeserializeObject<Dictionary<string, BRIRERELActivationMessage>>(value);
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Load Cache Succeeded! Count = " + m_Cache.Count);
                }
                catch (Exception e)
                {
                    Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Load Cache Failed! Error = " + e);
                    m_Cache = new Dictionary<string, BRIRERELActivationMessage>();
                }
            }
        }

        /// <summary>
        /// Writes the whole dictionary and calls Save, so every change is stored at once.
        /// </summary>
        private void SaveToCache()
        {
            if (null == m_Cache)
            {
                return;
            }

            var value = JsonConvert.SerializeObject(m_Cache);
            BRIRERELPlayerPrefs.SetString(ACTIVATION_CACHE_KEY, value);
            BRIRERELPlayerPrefs.Save();

            Debuger.Log(LogShowType.I, "[RDK] RobotActivation: Save To Cache Succeeded! Count = " + m_Cache.Count);
        }

        public void SetBackgroundActivateEnabled(bool enable)
        {
        }

        /// <summary>
        /// Returns true, so the disabled branches in DoBackgroundActivation and
        /// OnServerReachabilityChanged are not taken.
        /// </summary>
        public bool GetBackgroundActivateEnabled()
        {
            return true;
        }

        /// <summary>
        /// Maps a server status code to a user-facing string. Codes missing from the table produce
        /// text such as "Unknown Error(1104)".
        /// </summary>
        private string GetErrorDesc(int code)
        {
            if (null == m_ErrorDict)
            {
                m_ErrorDict = new Dictionary<int, string>();
                m_ErrorDict[0] = "激活成功！";
                m_ErrorDict[1] = "服务器数据错误（1）！";
                m_ErrorDict[2] = "网络未连接（2）！";
                m_ErrorDict[3] = "请求服务器失败（3）!";
                m_ErrorDict[4] = "设备激活失败（4）!";
                m_ErrorDict[5] = "激活数据解析错误（5）!";
                m_ErrorDict[1000] = "信息不全（1000），激活失败";
                m_ErrorDict[1002] = "参数错误（1002），激活失败";
                m_ErrorDict[1003] = "信息不全（1003），激活失败";
                m_ErrorDict[1100] = "信息不全（1100），激活失败";
                m_ErrorDict[1101] = "信息不全（1101），激活失败";
                m_ErrorDict[1102] = "信息不全（1102），激活失败";
                m_ErrorDict[1103] = "信息不全（1103），激活失败";
                m_ErrorDict[1105] = "您的设备被禁止激活，请联系客服";
                m_ErrorDict[1106] = "该状态码未应用在APP激活（1106）";
                m_ErrorDict[1107] = "不支持该产品，请联系客服（1107）";
                m_ErrorDict[1108] = "手机号验证错误，请重启APP后重试（1108）";
                m_ErrorDict[1111] = "不支持的模块（1111）";
            }

            if (m_ErrorDict.ContainsKey(code))
            {
                return m_ErrorDict[code];
            }
            else
            {
                return "Unknown Error(" + code + ")";
            }
        }

        private void ShowMessageBox(string msg)
        {
        }

        /// <summary>
        /// The null check makes raising with no subscribers a no-op.
        /// </summary>
        private void UpdateOfflineActivateStatus(BRIRERELOfflineActivateStatus status, string message)
        {
            if (null != OnOfflineActivateStatusChanged)
            {
                OnOfflineActivateStatusChanged(status, message);
            }
        }

        /// <summary>
        /// Waits five seconds, then turns a still-running robot stage into RobotActivateTimeout.
        /// UpdateActivationStatus normally stops it first. Both checks keep it from overwriting a
        /// result that another path has already set.
        /// </summary>
        private IEnumerator ActivateTimeoutTimer()
        {
            Debuger.Log(LogShowType.I, "[RDK] Start ActivateTimeoutTimer");
            yield return new WaitForSeconds(5f);
            if (errorCode == RMActivationErrorCode.RobotActivating)
            {
                if (!isRobotActivateCompleted)
                {
                    errorCode = RMActivationErrorCode.RobotActivateTimeout;
                    isRobotActivateCompleted = true;
                }
            }
            Debuger.Log(LogShowType.I, "[RDK] Activate Timeout ...");
            yield return true;
        }
    }
}
