/*
 * Runs the firmware upgrade flow for the connected robot as a state machine, starting from the
 * app-side firmware cache. A worker thread loads and checks the cached release on disk. Signed
 * POST coroutines then fetch API endpoints, per-language version lists and the server release
 * config, and the server, cache and device versions are compared. Missing module files are
 * downloaded, and the cached release is tarred and handed to the upgrade controller for upload;
 * the device-side upgrade and reboot are then tracked. Coroutines, worker threads and device
 * callbacks report only through EventMachine events, which the current state's handlers turn into
 * transitions. The states share three FirmwareRelease objects (server, device, app cache), the
 * download counters and the API dictionary, and start() must run before update() or any event
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Base.AppService;
using Base.CONTROL;
using Base.TOOL;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Advance;
using ICSharpCode.SharpZipLib.Tar;
using LOGIC;
using UnityEngine;
using UnityEngine.Networking;
using Base.TOOL.MiniJSON;

namespace Module.FirmwareUpgrade.System {

    public class SystemFirmwareUpgrade : ISystem {
        /// <summary>
        /// Sent as product_id in the version-list, config and download requests and mixed into
        /// their signatures; SetCurrentProductID overwrites it when the product type changes, and
        /// being static it is shared by every instance.
        /// </summary>
        private static string sProductid = "xw607";

        /// <summary>
        /// Only ever appended to signature inputs before hashing, never sent as a field itself.
        /// </summary>
        private static string sServerKey = "YOUR_SERVER_KEY";

        /// <summary>
        /// Plain and encrypted cache locations; all four are static and SetCurrentProductID
        /// reassigns them per product, while the FirmwareUpgradeDirectory and AppLocalCfgPath
        /// properties pick one pair by mIsEncrypted.
        /// </summary>
        private static string sFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgrade/";
        private static string sAppLocalCfgPath = Common.DataPath+"FirmwareUpgrade/applocalcfg.cfg";

        private static string sEncryptedFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgradeEncrypted/";
        private static string sEncryptedAppLocalCfgPath = Common.DataPath + "FirmwareUpgradeEncrypted/applocalcfg.cfg";

        /// <summary>
        /// Endpoint URLs keyed "config", "firm", "allfile", "test" and "down", filled by
        /// ParseConfigRespose; GetVersionList, GetServerCFG and DownloadSIG give up when the key
        /// they need is absent, and start/stop clear it.
        /// </summary>
        private Dictionary<string, string> mFirmwareUpgradeAPIS = new Dictionary<string, string>();
        /// <summary>
        /// One version list per language, created on first lookup by
        /// GetVersionFileListByLanguageType; start and stop clear the lists in place instead of
        /// removing them, so references handed out earlier stay the live lists.
        /// </summary>
        private Dictionary<BRIRERELLanguageType, List<VersionFile>> mVersionFileDic = new Dictionary<BRIRERELLanguageType, List<VersionFile>>();
        /// <summary>
        /// Modules still to download; CalculateNeedDownModule rebuilds it, mudulesigComplete
        /// removes finished entries, and emptying it is what raises Event_DownloadFinih.
        /// </summary>
        private List<FirmwareModule> mNeedDownModulList = new List<FirmwareModule>();
        /// <summary>
        /// Release parsed from the server's config response; its isValid gates downloading and
        /// several fallbacks in CompareVersion.
        /// </summary>
        private FirmwareRelease mServerFirmwareRelease = new FirmwareRelease();
        /// <summary>
        /// Release parsed from the cfg the device sends through OnReceiveDeviceCfg; reset on every
        /// disconnect.
        /// </summary>
        private FirmwareRelease mDeviceFirmwareRelease = new FirmwareRelease();
        /// <summary>
        /// Release parsed from the locally cached cfg by LoadLolcalCfg; valid only when every
        /// module file exists with a matching md5.
        /// </summary>
        private FirmwareRelease mAppFirmwareRelease = new FirmwareRelease();
        
        /// <summary>
        /// Built in start(); the ten FirmwareUpgradeState keys are mapped to one reused state
        /// instance each by RegisterStates.
        /// </summary>
        protected StateMachine<SystemFirmwareUpgrade> mStateMachine;
        private BRIRERELFirmwareUpgradeController mFirmwareUpgradeController;
        private IControl mController;

        /// <summary>
        /// Cached reachability: update() compares it with Application.internetReachability to raise
        /// Event_NetChange, and the state handlers read this cached value rather than the live one.
        /// </summary>
        private NetworkReachability mNetworkState;
        /// <summary>
        /// Sum of all server module sizes; the downloading progress is mHadDownTotalSize divided by
        /// this.
        /// </summary>
        public int mNeedDownTotalSize;
        /// <summary>
        /// Bytes already on disk, counting finished files and partial .temp files, plus every chunk
        /// reported through ReceiveData during the current download.
        /// </summary>
        public int mHadDownTotalSize;

        /// <summary>
        /// Written by the controller's transfer and upgrade callbacks and only read by the Execute
        /// of the upload and upgrade states, which forward it to the UI each frame.
        /// </summary>
        public int mUpdataUploadProgress;
        public int mUpdateUpgradeProgress;

        /// <summary>
        /// Last battery percent reported by the device, set to 0 on disconnect;
        /// OnDeviceRequestUpgrade uses it to decide whether a device request may be prompted.
        /// </summary>
        private int mBatteryPowerPercent;

        /// <summary>
        /// While true, StateCheckingCfg holds off CompareVersion until its one-second clock
        /// expires; it starts true and is set again when the view opens from LoadCheckCfgFailed.
        /// </summary>
        public bool mNeedWaitChecking = true;
        /// <summary>
        /// Set from the reboot event; 1 gives StateWaitDeviceReboot a 300 second countdown, any
        /// other value 60 seconds.
        /// </summary>
        public int mRebootType = 1;

        /// <summary>
        /// True while a device-request upgrade prompt is pending; it stops update() from polling
        /// for further requests and stops OnDeviceRequestUpgrade from queuing a second prompt.
        /// </summary>
        private bool mIsDeviceReqestUpgrade;
        /// <summary>
        /// Whether the firmware upgrade view is open; the upgrade status and progress callbacks
        /// deliver directly when it is, and otherwise ask for the view to open first.
        /// </summary>
        private bool mIsOpenFirmwareView;
        public bool mIsUserClickDownload;

        /// <summary>
        /// Login flag, token and email are captured in start() and OnLoginSucess; the token and
        /// email go out as the token and account fields, and the token is also part of most
        /// signatures.
        /// </summary>
        private bool mIsLogin;
        private string mToken = "";
        private string mNickName = "";

        /// <summary>
        /// Only assigned at its declaration in this class, so the two path properties resolve to
        /// the encrypted directory and cfg.
        /// </summary>
        private bool mIsEncrypted = true;
        private bool mDeviceIsEncrypted;

        /// <summary>
        /// Frame counter for the periodic device-request check in update(); reset to 0 when a
        /// request prompt is queued.
        /// </summary>
        private int mFrame;

        /// <summary>
        /// Upgrade status held back while the view was closed, replayed once by
        /// OnLogicFirmwareUpgrade after the view is opened.
        /// </summary>
        private bool mNeedSowUpgradeStatus;
        private int mUpgradeStatus;
        /// <summary>
        /// Set when a gamepad upgrade starts; the next gamepad reconnect clears it and shows the
        /// success toast.
        /// </summary>
        private bool mGamePadRebooting;

        /// <summary>
        /// Entry state: it registers for the cache-load finish event before starting the worker
        /// thread, so a fast load cannot post the event before anyone listens, and moves to
        /// LoadCheckingCfg when it arrives.
        /// </summary>
        public class StateInitialize : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            private Thread mCulateTrhead;
            public override void Enter(SystemFirmwareUpgrade root) {
                mRoot = root;
                // Syncs the cached reachability so update() does not report a network change for a
                // value that was already current at entry.
                mRoot.mNetworkState = Application.internetReachability;
                EventMachine.Register(FUEventID.Event_AppCacheCfgFinish, OnLoadLocalCfgFinish);
                // LoadLolcalCfg runs off the main thread and posts its finish event back to the
                // main thread, where OnLoadLocalCfgFinish handles it.
                mCulateTrhead = new Thread(root.LoadLolcalCfg);
                mCulateTrhead.Start();
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            private void OnLoadLocalCfgFinish(params object[] args) {
                mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
            }

            /// <summary>
            /// Unregisters first so a late finish event cannot change state again, then joins the
            /// loader, blocking the main thread until it finishes so the next state never reads
            /// mAppFirmwareRelease while it is still being written.
            /// </summary>
            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_AppCacheCfgFinish, OnLoadLocalCfgFinish);
                if (mCulateTrhead != null) {
                    mCulateTrhead.Join();
                    mCulateTrhead = null;
                }
            }

        }

        /// <summary>
        /// Gathers the server cfg and the device cfg, waits out the optional hold, then lets
        /// CompareVersion pick the next state; the two check-state fields live on the reused
        /// instance, so their values carry over between visits.
        /// </summary>
        private class StateCheckingCfg : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            private CheckingState mServerCfgCheckState;
            private CheckingState mDeviceCfgCheckState;
            private float mStartRealTime;
            /// <summary>
            /// Seconds left in the hold; reset to 1 each time a hold starts.
            /// </summary>
            private float mTimedown = 1;


            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "检测版本中");
                mRoot = root;
                mStartRealTime = Time.realtimeSinceStartup;
                EventMachine.Register(FUEventID.Event_GetServerCfgFinish, OnGetServerCfgEvent);
                EventMachine.Register(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);


                // The server chain is started only when it has never run, last failed, or left an
                // invalid release; a success from an earlier visit is reused without another
                // network round.
                if ((mServerCfgCheckState == CheckingState.Start ||
                     mServerCfgCheckState == CheckingState.CheckFailed) ||
                    !mRoot.mServerFirmwareRelease.isValid) {
                    mServerCfgCheckState = CheckingState.Checking;
                    root.LoadServerCfg();
                }

                // No request is sent here: the device cfg arrives through OnReceiveDeviceCfg,
                // which raises Event_GetDeviceCfgFinish, so marking Checking just makes the state
                // wait for that event.
                if (mDeviceCfgCheckState == CheckingState.Start || mDeviceCfgCheckState == CheckingState.CheckFailed) {
                    //如果没获取到设备cfg，则获取设备cfg
                    if (mRoot.mController.IsConnect() && !mRoot.mDeviceFirmwareRelease.isReceiveCfg) {
                        mDeviceCfgCheckState = CheckingState.Checking;
                    }
                }

                // The UI is told the check is in progress only when something is actually pending;
                // otherwise CompareVersion runs on the first Execute and the UI gets the final
                // state directly.
                if (mServerCfgCheckState == CheckingState.Checking || mDeviceCfgCheckState == CheckingState.Checking ||
                    mRoot.mNeedWaitChecking) {
                    EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.LoadCheckingCfg,
                        mRoot.IsUserClickDownload);
                }


                // A one-second loop clock drives UpdataTime until it destroys itself; Exit also
                // destroys it if the state is left while the hold is still on.
                if (mRoot.mNeedWaitChecking) {
                    mTimedown = 1;
                    Singleton<ClockMachine>.Instance.CreateLoopClock("StateWaitChecking", 1, UpdataTime);
                }
            }

            /// <summary>
            /// Polled each frame as a fallback for when the hold ended and both checks finished
            /// before any handler got to compare; CompareVersion always changes state, which ends
            /// the polling.
            /// </summary>
            public override void Execute(SystemFirmwareUpgrade root) {
                if (mServerCfgCheckState != CheckingState.Checking && mDeviceCfgCheckState != CheckingState.Checking &&
                    !mRoot.mNeedWaitChecking) {
                    CompareVersion();
                }
            }

            /// <summary>
            /// Leaving with the server chain still running marks it failed so the next Enter
            /// restarts it; the device result is taken from isReceiveCfg, so a cfg already received
            /// is not waited for again.
            /// </summary>
            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_GetServerCfgFinish, OnGetServerCfgEvent);
                EventMachine.Unregister(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                if (mRoot.mNeedWaitChecking) {
                    Singleton<ClockMachine>.Instance.DestroyClock("StateWaitChecking");
                }

                if (mServerCfgCheckState == CheckingState.Checking) {
                    mServerCfgCheckState = CheckingState.CheckFailed;
                }

                if (mRoot.mDeviceFirmwareRelease.isReceiveCfg) {
                    mDeviceCfgCheckState = CheckingState.CheckSuccece;
                } else {
                    mDeviceCfgCheckState = CheckingState.CheckFailed;
                }
            }

            /// <summary>
            /// Each tick subtracts whole elapsed seconds, truncated by the int cast. Trace: Enter
            /// at t=10.0 with mTimedown 1; tick at t=11.0 subtracts 1 to reach 0; tick at t=12.0
            /// takes the else branch, clears the hold and compares, so the hold lasts about two
            /// ticks; an elapsed time of 0.98 s would subtract nothing.
            /// </summary>
            private void UpdataTime() {
                if (mTimedown > 0) {
                    mTimedown -= (int) (Time.realtimeSinceStartup - mStartRealTime);
                    mStartRealTime = Time.realtimeSinceStartup;
                } else {
                    mRoot.mNeedWaitChecking = false;
                    // CompareVersion runs here only if neither check is pending; otherwise the
                    // handler of whichever check finishes last makes the comparison.
                    if (mServerCfgCheckState != CheckingState.Checking &&
                        mDeviceCfgCheckState != CheckingState.Checking) {
                        CompareVersion();
                    }
                    Singleton<ClockMachine>.Instance.DestroyClock("StateWaitChecking");
                }
            }

            /// <summary>
            /// args[0] is the CheckingState sent by the server chain; only CheckFailed and
            /// CheckSuccece change isValid, so any other value leaves it untouched.
            /// </summary>
            private void OnGetServerCfgEvent(params object[] args) {
                mServerCfgCheckState = (CheckingState) args[0];
                if (mServerCfgCheckState == CheckingState.CheckFailed) {
                    mRoot.mServerFirmwareRelease.isValid = false;
                } else if (mServerCfgCheckState == CheckingState.CheckSuccece) {
                    mRoot.mServerFirmwareRelease.isValid = true;
                }

                Debuger.Log("log_ver1.0", "获取到服务器版本" + mServerCfgCheckState);
                // Compares only if the device side is not still pending and the hold is over, so
                // the comparison runs once both inputs are final.
                if (mDeviceCfgCheckState != CheckingState.Checking && !mRoot.mNeedWaitChecking) {
                    CompareVersion();
                }
            }

            private void OnGetDeviceCfgEvent(params object[] args) {
                mDeviceCfgCheckState = (CheckingState) args[0];
                Debuger.Log("log_ver1.0", "获取到设备版本" + mDeviceCfgCheckState);
                if (mServerCfgCheckState != CheckingState.Checking && !mRoot.mNeedWaitChecking) {
                    CompareVersion();
                }
            }

            /// <summary>
            /// On disconnect during a pending device check, the device release is cleared and a
            /// failure is raised for OnGetDeviceCfgEvent to handle; the check state is then left at
            /// Start so the next Enter re-evaluates the device.
            /// </summary>
            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (isConnected == false) {
                    if (mDeviceCfgCheckState == CheckingState.Checking) {
                        mRoot.mDeviceFirmwareRelease.Reset();
                        EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
                    }

                    mDeviceCfgCheckState = CheckingState.Start;
                }
            }

            /// <summary>
            /// Treats a CompareVersion result of 1 as the first version being newer. The first
            /// stage decides whether to download at all: with no valid cache or a newer server
            /// release, a LAN connection downloads automatically unless md5 checks already failed
            /// five times, carrier data waits for the user, and anything else fails. Example:
            /// server and cache both valid at the same version, device older: compare is 0,
            /// compare2 is 1, and a connected device goes to WaitInstall.
            /// </summary>
            private void CompareVersion() {
                int compare = FirmwareUtils.CompareVersion(mRoot.mServerFirmwareRelease.version,
                    mRoot.mAppFirmwareRelease.version);
                //本地和云端比较
                if (!mRoot.mAppFirmwareRelease.isValid || compare == 1) {
                    //有更新
                    if (mRoot.mNetworkState == NetworkReachability.ReachableViaLocalAreaNetwork &&
                        mRoot.mServerFirmwareRelease.isValid) {
                        // After five loads with md5 failures the flow stops downloading
                        // automatically and waits for a user click, which resets the count in
                        // StateHaveNewCfgDown.
                        if (mRoot.DownLoadSigFileCheckFaild && mRoot.DownLoadSigFileCheckFaildNum >= 5) {
                            mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.HaveNewCfgDown);
                            return;
                        }
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.Downloading);
                        return;
                    } else if (mRoot.mNetworkState == NetworkReachability.ReachableViaCarrierDataNetwork &&
                               mRoot.mServerFirmwareRelease.isValid) {
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.HaveNewCfgDown);
                        return;
                    }

                    Debuger.Log("log_ver1.0", "LoadCheckCfgFailed 1");
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckCfgFailed);
                    return;
                }

                //cache和设备比较						
                int compare2 = FirmwareUtils.CompareVersion(mRoot.mAppFirmwareRelease.version,
                    mRoot.mDeviceFirmwareRelease.version);
                if (compare2 == 1) {
                    //有更新
                    //进入安装状态
                    if (mRoot.mController.IsConnect()) {
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.WaitInstall);
                        return;
                    } else {
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LastVersion);
                        return;
                    }
                } else if (compare2 == 0) {
                    if (!mRoot.mServerFirmwareRelease.isValid) {
                        Debuger.Log("log_ver1.0", "LoadCheckCfgFailed 2");
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckCfgFailed);
                    } else {
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LastVersion);
                    }
                    return;
                } else {
                    if (mRoot.mServerFirmwareRelease.isValid) {
                        Debuger.Log("log_ver1.0", "LoadCheckCfgFailed 3");
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LastVersion);
                        return;
                    } else {
                        Debuger.Log("log_ver1.0", "LoadCheckCfgFailed 4");
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckCfgFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the download coroutine, reports progress every frame and watches for stalls. Once
        /// all modules finish, the cache is reloaded on a worker thread so the md5 checks decide
        /// validity, and the reload's finish event returns to LoadCheckingCfg to choose between
        /// install and another download.
        /// </summary>
        private class StateDownloading : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            //probe lose conect
            private int mLastHadDownTotalSize;
            private float mLastUpdateHadDownTotalSizeTime;
            private Thread mCulateTrhead;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "固件下载中");
                mRoot = root;
                EventMachine.Register(FUEventID.Event_DownloadFinih, OnDownloadFinish);
                EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Register(FUEventID.Event_AppCacheCfgFinish, OnLoadLocalCfgFinish);
                EventMachine.Register(FUEventID.Event_GetServerConnectStatus, OnGetServerConnectCallback);

                // The md5 failure flag is cleared before each attempt, so the next cache load only
                // flags mismatches from this download.
                mRoot.DownLoadSigFileCheckFaild = false;
                mRoot.StartDownloadSig();

                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.Downloading,
                    mRoot.IsUserClickDownload);

                mLastHadDownTotalSize = mRoot.mHadDownTotalSize;
                mLastUpdateHadDownTotalSizeTime = Time.realtimeSinceStartup;
            }

            public override void Execute(SystemFirmwareUpgrade root) {
                // Progress is a plain float ratio of bytes on disk to total size, sent with the
                // version, size, source and release note for the download view.
                EventMachine.SendEvent(FUEventID.Event_DownlaodProgress,
                    (float) (mRoot.mHadDownTotalSize) / mRoot.mNeedDownTotalSize,
                    mRoot.mServerFirmwareRelease.version, mRoot.mNeedDownTotalSize, mRoot.mServerFirmwareRelease.from,
                    mRoot.GetReleaseNote());
                CheckDownLoadTimeOut();
            }

            /// <summary>
            /// Stopping the downloads also zeroes the size counters and clears the module list; the
            /// verification thread is joined so it cannot still be writing the app release
            /// afterwards.
            /// </summary>
            public override void Exit(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "固件下载中 exit");
                EventMachine.Unregister(FUEventID.Event_DownloadFinih, OnDownloadFinish);
                EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Unregister(FUEventID.Event_AppCacheCfgFinish, OnLoadLocalCfgFinish);
                EventMachine.Unregister(FUEventID.Event_GetServerConnectStatus, OnGetServerConnectCallback);
                mRoot.StopDownloadSig();
                if (mCulateTrhead != null) {
                    mCulateTrhead.Join();
                    mCulateTrhead = null;
                }
            }

            /*probe lose conect*/

            private void CheckDownLoadTimeOut() {
                //有变化说明下载了
                if (mRoot.mHadDownTotalSize != mLastHadDownTotalSize) {
                    mLastHadDownTotalSize = mRoot.mHadDownTotalSize;
                    mLastUpdateHadDownTotalSizeTime = Time.realtimeSinceStartup;
                }

                if (Time.realtimeSinceStartup - mLastUpdateHadDownTotalSizeTime > 60) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            /*probe lose conect*/

            private void OnDownloadFinish(params object[] args) {
                Debuger.Log("log_ver1.0", "固件下载完成");
                mCulateTrhead = new Thread(mRoot.LoadLolcalCfg);
                mCulateTrhead.Start();
            }

            private void OnLoadLocalCfgFinish(params object[] args) {
                mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
            }

            /// <summary>
            /// Reacts to the cached state that update() has already refreshed; on reconnection the
            /// coroutine is restarted, which recomputes the missing modules from disk and requests
            /// them again.
            /// </summary>
            private void OnNetChange(params object[] args) {
                if (mRoot.mNetworkState == NetworkReachability.NotReachable) {
                    Debuger.Log("log_ver1.0", "网络断开");
                } else {
                    Debuger.Log("log_ver1.0", "网络连接");
                    mRoot.StartDownloadSig();
                }
            }

            /// <summary>
            /// Result of the probe started by sigDownError: success restarts the downloads, failure
            /// marks the server release invalid so LoadCheckingCfg fetches it again.
            /// </summary>
            private void OnGetServerConnectCallback(params object[] args) {
                bool isSucess = (bool) args[0];
                if (isSucess) {
                    mRoot.StartDownloadSig();
                } else {
                    mRoot.mServerFirmwareRelease.isValid = false;
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }
        }

        /// <summary>
        /// Waits for the user to start a download over mobile data or with no network; regaining a
        /// LAN connection re-runs the check, which then downloads automatically.
        /// </summary>
        private class StateHaveNewCfgDown : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "有新固件可以下载");
                mRoot = root;
                EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Register(FUEventID.Event_UIClickDown, OnClickDownBtn);

                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.HaveNewCfgDown,
                    mRoot.IsUserClickDownload);

                // Recomputes the module sizes before sending the server version, total size and
                // release note to the waiting view.
                mRoot.UpdateWaitDownInfo();
                UpdataWaitDownTips();
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Unregister(FUEventID.Event_UIClickDown, OnClickDownBtn);
            }

            private void OnNetChange(params object[] args) {
                if (mRoot.mNetworkState == NetworkReachability.ReachableViaLocalAreaNetwork) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                } else {
                    UpdataWaitDownTips();
                }
            }

            /// <summary>
            /// Refuses with a prompt when offline; otherwise enters Downloading, then marks the
            /// download as user-started and resets the md5 failure count so CompareVersion allows
            /// automatic downloads again. The state change comes first, so Downloading's Enter
            /// reports the flag's earlier value.
            /// </summary>
            private void OnClickDownBtn(params object[] args) {
                if (mRoot.mNetworkState == NetworkReachability.NotReachable) {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("firmware_upgrade_network_noconnect"), () => { },
                        Languages.GetTextByKey("common_popup_normal"), Languages.GetTextByKey("common_return_btn"));
                } else {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.Downloading);
                    mRoot.IsUserClickDownload = true;
                    mRoot.DownLoadSigFileCheckFaildNum = 0;
                }
            }

            /// <summary>
            /// Any state other than NotReachable gets the mobile-data tip, LAN included, although a
            /// LAN change normally leaves this state first through OnNetChange.
            /// </summary>
            private void UpdataWaitDownTips() {
                string str = "";
                if (mRoot.mNetworkState == NetworkReachability.NotReachable) {
                    str = Languages.GetTextByKey("firmware_upgrade_waitdown_nonetwork_tips");
                } else {
                    str = Languages.GetTextByKey("firmware_upgrade_waitdown_4g_tips");
                }

                EventMachine.SendEvent(FUEventID.Event_UIUpdateWaitDownTips, str);
            }
        }



        /// <summary>
        /// Idle failure state; regaining any network or reconnecting the device starts a new check.
        /// </summary>
        private class StateLoadCheckCfgFailed : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "获取服务器版本失败");
                mRoot = root;
                EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.LoadCheckCfgFailed,
                    mRoot.IsUserClickDownload);
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
            }

            private void OnNetChange(params object[] args) {
                if (mRoot.mNetworkState != NetworkReachability.NotReachable) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (isConnected) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }
        }

        /// <summary>
        /// Shows the device version when the device sent a valid cfg, otherwise the cached version,
        /// with the size computed by CalculateNeedDownModule.
        /// </summary>
        private class StateLastVersion : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;


            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "最新固件状态");
                mRoot = root;
                mRoot.CalculateNeedDownModule();
                EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.LastVersion,
                    mRoot.IsUserClickDownload);

                if (mRoot.mDeviceFirmwareRelease.isValid) {
                    EventMachine.SendEvent(FUEventID.Event_UILastVersionInfo, mRoot.mController.IsConnect(),
                        mRoot.mDeviceFirmwareRelease.version, mRoot.mNeedDownTotalSize, mRoot.mAppFirmwareRelease.from,
                        mRoot.GetReleaseNote());
                } else {
                    EventMachine.SendEvent(FUEventID.Event_UILastVersionInfo, mRoot.mController.IsConnect(),
                        mRoot.mAppFirmwareRelease.version, mRoot.mNeedDownTotalSize, mRoot.mAppFirmwareRelease.from,
                        mRoot.GetReleaseNote());
                }
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
            }


            private void OnNetChange(params object[] args) {
                // Rechecks on network return only if the server release is invalid, so a finished
                // check is not repeated on every network flap.
                if (mRoot.mNetworkState != NetworkReachability.NotReachable && !mRoot.mServerFirmwareRelease.isValid) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            /// <summary>
            /// Any device connect or disconnect rechecks, since the device version decides which
            /// state is correct.
            /// </summary>
            private void OnDeviceConectChange(params object[] args) {
                mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
            }
        }

        /// <summary>
        /// Waits for the user to install the cached firmware on the connected device; battery
        /// changes refresh the displayed info, and a disconnect returns to checking.
        /// </summary>
        private class StateWaitInstall : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            /// <summary>
            /// Reset on each click; it records whether a prompt was shown, in which case the upload
            /// is not started directly.
            /// </summary>
            private bool bHadPopupd = false;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "有新固件可以安装");
                mRoot = root;
                EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Register(FUEventID.Event_UIClickUpdate, OnClickInstallBtn);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.Register(FUEventID.Event_DeviceBatteryChange, OnDeviceBatteryChange);

                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.WaitInstall,
                    mRoot.IsUserClickDownload);
                mRoot.UpdateWaitInstallInfo();
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
                EventMachine.Unregister(FUEventID.Event_UIClickUpdate, OnClickInstallBtn);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.Unregister(FUEventID.Event_DeviceBatteryChange, OnDeviceBatteryChange);
            }

            private void OnNetChange(params object[] args) {
                if (mRoot.mNetworkState != NetworkReachability.NotReachable && !mRoot.mServerFirmwareRelease.isValid) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }


            /// <summary>
            /// Missing wheel motors show a choice whose first callback still proceeds to upload; a
            /// chassis conflict shows an informational prompt only; the upload starts directly only
            /// when neither prompt was shown.
            /// </summary>
            private void OnClickInstallBtn(params object[] args) {
                bHadPopupd = false;
                if (!mRoot.GetMotorDeviceAllOnline()) {
                    bHadPopupd = true;
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_firmwareupgrade_motor_popup"),
                        () => {
                            mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.UpLoadtoDevice);
                        },
                        () => { },
                        Languages.GetTextByKey("common_popup_normal"),
                        Languages.GetTextByKey("common_confirm"),
                        Languages.GetTextByKey("setting_system_firmwareupgrade_motor_continueupgrade_btn"));
                }

                if (mRoot.GetChassisAddressConflict()) {
                    bHadPopupd = true;
                    InfoShow.ShowPrompt(
                        Languages.GetTextByKey("setting_system_firmwareupgrade_armor_popup"), null,
                        Languages.GetTextByKey("common_popup_normal"), "");
                }

                if (!bHadPopupd) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.UpLoadtoDevice);
                }
            }

            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (!isConnected) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            private void OnDeviceBatteryChange(params object[] args) {
                mRoot.UpdateWaitInstallInfo();
            }
        }

        /// <summary>
        /// Builds the tar, hands its path to the controller for transfer, then follows the transfer
        /// status: 0 moves to DeviceUpgradeing, anything else returns to checking with a retry
        /// prompt.
        /// </summary>
        private class StateUpLoadtoDevice : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "上传固件中");
                mRoot = root;

                mRoot.mUpdataUploadProgress = 0;
                EventMachine.Register(FUEventID.Event_TarFinish, OnTarFinish);
                EventMachine.Register(FUEventID.Event_UploadStatus, OnUploadStatus);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);


                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.UpLoadtoDevice,
                    mRoot.IsUserClickDownload);
                // Sizes are recomputed for the progress view; TarSig deletes any old tar and
                // starts the StartTar coroutine, which ends with Event_TarFinish.
                mRoot.CalculateNeedDownModule();
                mRoot.TarSig();
            }

            public override void Execute(SystemFirmwareUpgrade root) {
                EventMachine.SendEvent(FUEventID.Event_UploadProgress, mRoot.mUpdataUploadProgress,
                    mRoot.mAppFirmwareRelease.version, mRoot.mNeedDownTotalSize, mRoot.mAppFirmwareRelease.from,
                    mRoot.GetReleaseNote());
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_TarFinish, OnTarFinish);
                EventMachine.Unregister(FUEventID.Event_UploadStatus, OnUploadStatus);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
            }

            /// <summary>
            /// args[0] is the full tar path built by StartTar.
            /// </summary>
            private void OnTarFinish(params object[] args) {
                string path = (string) args[0];
                Debuger.Log("log_ver1.0", "开始上传固件:" + path);
                mRoot.mFirmwareUpgradeController.SendStartFirmwarmUpgrade(path);
            }

            /// <summary>
            /// Status arrives through OnReceiveUploadStatus from the controller; the state changes
            /// before the prompt is shown.
            /// </summary>
            private void OnUploadStatus(params object[] args) {
                int uploadStatus = (int) args[0];
                if (uploadStatus != 0) {
                    mRoot.mUpdataUploadProgress = 0;
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                    string content = Languages.GetTextByKey("firmware_upgrade_install_popup_trans_error_desc");
                    string title = Languages.GetTextByKey("firmware_upgrade_install_popup_trans_error_title");
                    string ok = Languages.GetTextByKey("firmware_upgrade_install_popup_trans_error_retry_btn");
                    InfoShow.ShowPrompt(content, null, title, ok);
                } else {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.DeviceUpgradeing);
                }
            }

            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (isConnected == false) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                    InfoShow.ShowPrompt(Languages.GetTextByKey("firmware_upgrade_install_popup_trans_break_desc"),
                        () => { },
                        Languages.GetTextByKey("firmware_upgrade_install_popup_trans_break_title"),
                        Languages.GetTextByKey("firmware_upgrade_install_popup_trans_break_retry_btn"));
                }
            }
        }

        /// <summary>
        /// Follows the device-side upgrade; the SSID and IP recorded at entry let a later reconnect
        /// detect that the phone joined a different network, in which case the flow is abandoned
        /// and the view closed.
        /// </summary>
        private class StateDeviceUpgradeing : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            private string mTartSSID;
            private string mTartIP;
            private bool hadPopupTips;

            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "设备升级中");
                mRoot = root;

                EventMachine.Register(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);
                BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnWiFiSSIDChanged;
                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.DeviceUpgradeing,
                    mRoot.IsUserClickDownload);


                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.Register(FUEventID.Event_DeviceReboot, OnDeviceReboot);

                //升级前，先保存下配置，如果网络变换了，就退出吧
                mTartSSID = Singleton<BRIRERELServiceManager>.Instance.Connection.CurrentSSID;
                mTartIP = Singleton<BRIRERELServiceManager>.Instance.Connection.CurrentConnectIP;
                hadPopupTips = false;
            }

            public override void Execute(SystemFirmwareUpgrade root) {
                EventMachine.SendEvent(FUEventID.Event_UpgradeProgress, mRoot.mUpdateUpgradeProgress);
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                EventMachine.Unregister(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                EventMachine.Unregister(FUEventID.Event_DeviceReboot, OnDeviceReboot);
                BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnWiFiSSIDChanged;
            }

            /// <summary>
            /// The reboot type picks the countdown length in StateWaitDeviceReboot and has to be
            /// stored before the state change, because that state reads it in Enter.
            /// </summary>
            private void OnDeviceReboot(params object[] args) {
                mRoot.mRebootType = (int) args[0];
                mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.WaitDeviceReboot);
            }


            /// <summary>
            /// Status 1 ends at LastVersion; any other value goes back to checking.
            /// </summary>
            private void OnUpgradeStatus(params object[] args) {
                int upgradeStatus = (int) args[0];
                if (1 == upgradeStatus) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LastVersion);
                } else {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (isConnected) {
                    string nowSsid = Singleton<BRIRERELServiceManager>.Instance.Connection.CurrentSSID;
                    string nowIP = Singleton<BRIRERELServiceManager>.Instance.Connection.CurrentConnectIP;
                    // A reconnect to the same SSID and IP keeps waiting in this state; a
                    // difference in either one leaves it.
                    if (!string.Equals(mTartSSID, nowSsid) || !string.Equals(mTartIP, nowIP)) {
                        mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                        EventMachine.SendEvent(FUEventID.Event_UI2Exit);
                    }
                }
            }

            /// <summary>
            /// Shows the SSID prompt at most once per visit, and only when mController is the same
            /// instance the factory returns for ConnectMode.Real and the SSID differs from the
            /// recorded one.
            /// </summary>
            public void OnWiFiSSIDChanged(string newSSID) {
                if ((mRoot.mController == ControllerFactory.GetControl(ConnectMode.Real)) &&
                    !string.Equals(mTartSSID, newSSID) &&
                    !hadPopupTips) {
                    hadPopupTips = true;
                    InfoShow.ShowPrompt(Languages.GetTextByKey("firmware_upgrade_popup_ssid_change_desc"), null,
                        Languages.GetTextByKey("firmware_upgrade_popup_ssid_change_title"), "");
                }
            }
        }

        /// <summary>
        /// Counts down while the device reboots; a reconnect, an upgrade status or the countdown
        /// reaching zero all return to LoadCheckingCfg to read the new device version.
        /// </summary>
        private class StateWaitDeviceReboot : State<SystemFirmwareUpgrade> {
            private SystemFirmwareUpgrade mRoot;
            private int totaltime = 300;
            private int timedown = 300;
            private float mStartRealTime;

            /// <summary>
            /// Both counters are reset on every entry because the instance is reused across
            /// upgrades.
            /// </summary>
            public override void Enter(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "设备重启中");
                mRoot = root;
                mStartRealTime = Time.realtimeSinceStartup;
                if (mRoot.mRebootType == 1) {
                    totaltime = 300;
                    timedown = 300;
                } else {
                    totaltime = 60;
                    timedown = 60;
                }

                EventMachine.Register(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);
                EventMachine.Register(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);

                EventMachine.SendEvent(FUEventID.Event_UIChangeState, FirmwareUpgradeState.WaitDeviceReboot,
                    mRoot.IsUserClickDownload);
                // The immediate call sends the full-length countdown (for example 300 of 300)
                // before the first clock tick.
                UpdataTime();
                Singleton<ClockMachine>.Instance.CreateLoopClock("StateWaitDeviceReboot", 1, UpdataTime);
            }

            public override void Execute(SystemFirmwareUpgrade root) {
            }

            public override void Exit(SystemFirmwareUpgrade root) {
                Debuger.Log("log_ver1.0", "设备重启中 Exit");
                EventMachine.Unregister(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);
                EventMachine.Unregister(FUEventID.Event_DeviceConectChange, OnDeviceConectChange);
                Singleton<ClockMachine>.Instance.DestroyClock("StateWaitDeviceReboot");
            }

            private void OnDeviceConectChange(params object[] args) {
                bool isConnected = (bool) args[0];
                if (isConnected) {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            /// <summary>
            /// Each tick subtracts whole elapsed seconds and clamps at 0, so the UI never sees a
            /// negative value. Example with type 1: ticks about one second apart take it from 300
            /// to 0, and the tick after 0 leaves the state.
            /// </summary>
            private void UpdataTime() {
                if (timedown > 0) {
                    timedown -= (int) (Time.realtimeSinceStartup - mStartRealTime);
                    mStartRealTime = Time.realtimeSinceStartup;
                    if (timedown < 0) {
                        timedown = 0;
                    }

                    EventMachine.SendEvent(FUEventID.Event_DeviceReBootProgress, timedown, totaltime);
                } else {
                    mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                }
            }

            private void OnUpgradeStatus(params object[] args) {
                mRoot.mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
            }
        }
        
        /// <summary>
        /// Each state gets one instance for the life of the machine, so per-state fields persist
        /// between visits; virtual so a subclass can register a different set.
        /// </summary>
        protected virtual void RegisterStates() {
            mStateMachine.Add(FirmwareUpgradeState.Initialize, new StateInitialize());
            mStateMachine.Add(FirmwareUpgradeState.LoadCheckingCfg, new StateCheckingCfg());
            mStateMachine.Add(FirmwareUpgradeState.LastVersion, new StateLastVersion());
            mStateMachine.Add(FirmwareUpgradeState.LoadCheckCfgFailed, new StateLoadCheckCfgFailed());
            mStateMachine.Add(FirmwareUpgradeState.HaveNewCfgDown, new StateHaveNewCfgDown());
            mStateMachine.Add(FirmwareUpgradeState.Downloading, new StateDownloading());
            mStateMachine.Add(FirmwareUpgradeState.WaitInstall, new StateWaitInstall());
            mStateMachine.Add(FirmwareUpgradeState.UpLoadtoDevice, new StateUpLoadtoDevice());
            mStateMachine.Add(FirmwareUpgradeState.DeviceUpgradeing, new StateDeviceUpgradeing());
            mStateMachine.Add(FirmwareUpgradeState.WaitDeviceReboot, new StateWaitDeviceReboot());
        }
        

        //下载文件相关
        public bool DownLoadSigFileCheckFaild;
        public int DownLoadSigFileCheckFaildNum;
        /// <summary>
        /// Handle of the running DownloadSIG coroutine, kept so a restart or stop can cancel it
        /// first.
        /// </summary>
        private Coroutine mDownloadSIGCoroutine;

        #region 线程加载本地和服务器的CFG

        //--------------------------------------
        private string FirmwareUpgradeDirectory
        {
            get {
                if (mIsEncrypted) {
                    return sEncryptedFirmwareUpgradeDirectory;
                }
                return sFirmwareUpgradeDirectory;
            }
        }

        private string AppLocalCfgPath
        {
            get {
                if (mIsEncrypted) {
                    return sEncryptedAppLocalCfgPath;
                }
                return sAppLocalCfgPath;
            }
        }

        /// <summary>
        /// Runs on a worker thread. It parses the cached cfg, then checks each module file for
        /// existence and md5, deleting mismatched files so the next CalculateNeedDownModule queues
        /// them again. Both finish events go through DispatchOnMainThread because their handlers
        /// change state on the main thread. A cfg without version or modules still posts the finish
        /// event, so the waiting state is not left hanging.
        /// </summary>
        private void LoadLolcalCfg() {
            FirmwareUtils.ParserCFGByFileNmae(AppLocalCfgPath, FirmwareUpgradeDirectory, ref mAppFirmwareRelease);
            // Starts invalid; it only becomes valid after every module passes the loop below.
            mAppFirmwareRelease.isValid = false;
            if (string.IsNullOrEmpty(mAppFirmwareRelease.version) || mAppFirmwareRelease.mModuleList == null ||
                mAppFirmwareRelease.mModuleList.Count <= 0) {
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() => {
                    EventMachine.SendEvent(FUEventID.Event_AppCacheCfgFinish);
                });
                return;
            }


            bool isValid = true;
            foreach (FirmwareModule module in mAppFirmwareRelease.mModuleList) {
                // An empty filename stops the scan; a missing or mismatched file does not, so
                // every bad file in the list gets deleted in one pass. Example: module A matches
                // and module B differs, so B is deleted, the failure flag is set and the release
                // stays invalid.
                if (string.IsNullOrEmpty(module.filename)) {
                    isValid = false;
                    break;
                } else if (!File.Exists(module.filename) || FilesHelper.md5file(module.filename) != module.md5) {
                    if (File.Exists(module.filename)) {
                        Debuger.Log("log_ver1.0", "下载的固件文件校验失败");

                        DownLoadSigFileCheckFaild = true;
                        File.Delete(module.filename);
                    }

                    isValid = false;
                }
            }

            if (DownLoadSigFileCheckFaild) {
                DownLoadSigFileCheckFaildNum++;
            }

            mAppFirmwareRelease.isValid = isValid;
            if (mAppFirmwareRelease.isValid) {
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() => {
                    EventMachine.SendEvent(FUEventID.Event_UIUpdateAppCacheVersion, mAppFirmwareRelease.version);
                });
            }


            // Reloads the version lists that GetVersionList cached for every language. Empty text
            // makes ParseVersionList return before it clears anything, so that language keeps its
            // current list.
            foreach (BRIRERELLanguageType languageType in Enum.GetValues(typeof(BRIRERELLanguageType))) {
                string verlistStr =
                    FirmwareUtils.LoadFile(FirmwareUpgradeDirectory +
                                           string.Format("localverlist_{0}.verlist", languageType));
                ParseVersionList(verlistStr, GetVersionFileListByLanguageType(languageType));
            }

            MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() => {
                EventMachine.SendEvent(FUEventID.Event_AppCacheCfgFinish);
            });
        }

        /// <summary>
        /// Starts the chain GetAPI, GetVersionList, GetServerCFG; each link starts the next only on
        /// success, every failure reports CheckFailed, and only the last link reports CheckSuccece.
        /// </summary>
        private void LoadServerCfg() {
            U3DSingleton<LogicRoot>.Instance.StartCoroutine(GetAPI());
        }

        /// <summary>
        /// Stops any earlier DownloadSIG first so two coroutines never queue the same modules.
        /// </summary>
        private void StartDownloadSig() {
            if (mDownloadSIGCoroutine != null) {
                U3DSingleton<LogicRoot>.Instance.StopCoroutine(mDownloadSIGCoroutine);
            }

            mDownloadSIGCoroutine = U3DSingleton<LogicRoot>.Instance.StartCoroutine(DownloadSIG());
        }

        /// <summary>
        /// Cancels the coroutine and every active request, iterating a copy of the request keys
        /// instead of listRequest itself, then zeroes the counters so progress restarts from what
        /// CalculateNeedDownModule finds on disk.
        /// </summary>
        private void StopDownloadSig() {
            if (mDownloadSIGCoroutine != null) {
                U3DSingleton<LogicRoot>.Instance.StopCoroutine(mDownloadSIGCoroutine);
                mDownloadSIGCoroutine = null;
            }

            List<string> listKeys = new List<string>();
            listKeys.AddRange(FirmwareDownlaodFile._Instance.listRequest.Keys);
            for (int i = 0; i < listKeys.Count; i++) {
                FirmwareDownlaodFile._Instance.StopDownload(listKeys[i]);
            }

            mNeedDownModulList.Clear();
            mNeedDownTotalSize = 0;
            mHadDownTotalSize = 0;
        }

        /// <summary>
        /// The signature is the lower-cased md5 of the parameter values in enumeration order,
        /// followed by the server key, with no separators; for example the values T, android and V
        /// are hashed as "TandroidV" plus the key. The signature is added after the string is
        /// built, so it does not sign itself. Only a network error counts as a failure here; any
        /// other response goes to the JSON parser.
        /// </summary>
        private IEnumerator GetAPI() {
            Debug.Log(Application.internetReachability);
            Debuger.Log("log_ver1.0", "开始获取API");
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("time", UserCenterManager.GetTimeStamp());
            para.Add("os", "android");
            para.Add("version", Application.version);
            StringBuilder sbd = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in para) {
                sbd.Append(kvp.Value);
            }

            sbd.Append(sServerKey);
            para.Add("signature", GetSignature(sbd.ToString()));
            string apiurl = BRIRERELServerURLManager.defaultManager().GetURLString(
                BRIRERELServerURL.FirmwareAddress, NetworkConst.isDebug);
            UnityWebRequest webrequest = UnityWebRequest.Post(apiurl, para);
            webrequest.timeout = 5;
            webrequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webrequest.SendWebRequest();
            if (!webrequest.isNetworkError) {
                Debuger.Log("log_ver1.0", "请求成功：code:" + webrequest.responseCode);
                if (!ParseConfigRespose(webrequest.downloadHandler.text)) {
                    Debuger.Log("log_ver1.0", "解析数据错误");
                    EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                    yield break;
                }
            } else {
                Debuger.Log("log_ver1.0", "请求失败：code:" + webrequest.responseCode + " error:" + webrequest.error);
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            U3DSingleton<LogicRoot>.Instance.StartCoroutine(GetVersionList());
        }

        /// <summary>
        /// Needs a login and the allfile endpoint. It posts one request per language value and
        /// stops at the first failure, so every language must succeed before GetServerCFG runs.
        /// </summary>
        private IEnumerator GetVersionList() {
            Debuger.Log("log_ver1.0", "开始获取版本列表");
            if (!mIsLogin) {
                Debuger.Log("log_ver1.0", "没有登陆");
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            if (!mFirmwareUpgradeAPIS.ContainsKey("allfile")) {
                Debuger.Log("log_ver1.0", "没有获取到allfile的api");
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            foreach (BRIRERELLanguageType ptype in Enum.GetValues(typeof(BRIRERELLanguageType))) {
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("product_id", sProductid);
                StringBuilder m_StringBuilder = new StringBuilder();
                m_StringBuilder.Append(sServerKey);
                m_StringBuilder.Append(sProductid);
                m_StringBuilder.Append(mToken);
                para.Add("signature", GetSignature(m_StringBuilder.ToString()));
                para.Add("token", mToken);
                para.Add("account", mNickName);
                // Only three lan codes are sent: both Chinese variants use zh_cn, and every
                // language without its own case falls back to en.
                if (ptype == BRIRERELLanguageType.en) {
                    para.Add("lan", "en");
                } else if (ptype == BRIRERELLanguageType.ja) {
                    para.Add("lan", "ja");
                } else if (ptype == BRIRERELLanguageType.zh || ptype == BRIRERELLanguageType.zhHant) {
                    para.Add("lan", "zh_cn");
                } else {
                    para.Add("lan", "en");
                }

                UnityWebRequest webrequest = UnityWebRequest.Post(mFirmwareUpgradeAPIS["allfile"], para);
                webrequest.timeout = 5;
                webrequest.certificateHandler = new BRIRERELWebRequestCertHandler();
                yield return webrequest.SendWebRequest();
                if (!webrequest.isNetworkError) {
                    Debuger.Log("log_ver1.0", "请求成功：code:" + webrequest.responseCode);
                    if (!Directory.Exists(FirmwareUpgradeDirectory)) {
                        Directory.CreateDirectory(FirmwareUpgradeDirectory);
                    }

                    // The raw response is written to disk before it is parsed, so LoadLolcalCfg
                    // can rebuild the lists from the same text later; FileMode.Create replaces the
                    // previous file.
                    Stream stream =
                        new FileStream(FirmwareUpgradeDirectory + string.Format("localverlist_{0}.verlist", ptype),
                            FileMode.Create, FileAccess.Write, FileShare.Read);
                    stream.Write(webrequest.downloadHandler.data, 0, webrequest.downloadHandler.data.Length);
                    stream.Close();
                    if (!ParseVersionList(webrequest.downloadHandler.text,
                        GetVersionFileListByLanguageType(ptype))) {
                        Debuger.Log("log_ver1.0", "解析版本文件出错");
                        EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                        yield break;
                    }
                } else {
                    Debuger.Log("log_ver1.0",
                        "请求失败：code:" + webrequest.responseCode + " error:" + webrequest.error);
                    EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                    yield break;
                }
            }

            U3DSingleton<LogicRoot>.Instance.StartCoroutine(GetServerCFG());
        }

        /// <summary>
        /// Creates the list on first use, so callers always get a non-null list and later lookups
        /// return that same instance.
        /// </summary>
        private List<VersionFile> GetVersionFileListByLanguageType(BRIRERELLanguageType type) {
            if (mVersionFileDic.ContainsKey(type)) {
                return mVersionFileDic[type];
            }

            mVersionFileDic.Add(type, new List<VersionFile>());
            return mVersionFileDic[type];
        }


        /// <summary>
        /// Requests the config of the highest version listed for the current UI language. It
        /// replaces the cached release when its version differs, then stores the response both as
        /// applocalcfg and as &lt;version&gt;/&lt;version&gt;.cfg.sig.
        /// </summary>
        private IEnumerator GetServerCFG() {
            List<VersionFile> tempList = GetVersionFileListByLanguageType(Languages.CurrentLanguageType);
            if (tempList.Count < 1) {
                Debuger.Log("log_ver1.0", "没有获取到版本列表文件");
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            VersionFile targetfile = getHigestVersionFile(tempList);
            if (targetfile == null) {
                //没有获取到高版本
                targetfile = new VersionFile();
                targetfile.product_version = "00.00.0000";
            }

            // Builds <dir>/<version>/<version>.cfg.sig; an old copy is deleted before the request,
            // and the folder is created so the write after the response can succeed.
            StringBuilder cfgpathbuilder = new StringBuilder();
            cfgpathbuilder.Append(FirmwareUpgradeDirectory);
            cfgpathbuilder.Append(targetfile.product_version);
            cfgpathbuilder.Append("/");
            cfgpathbuilder.Append(targetfile.product_version);
            cfgpathbuilder.Append(".cfg.sig");
            if (File.Exists(cfgpathbuilder.ToString())) {
                File.Delete(cfgpathbuilder.ToString());
            }

            string dirpath = Path.GetDirectoryName(cfgpathbuilder.ToString());
            if (!Directory.Exists(dirpath)) {
                Directory.CreateDirectory(dirpath);
            }

            if (!mFirmwareUpgradeAPIS.ContainsKey("config")) {
                Debuger.Log("log_ver1.0", "没有获取到config的api");
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("product_id", sProductid);
            // The signature covers key, product id, requested version and token, in that order.
            para.Add("product_version", targetfile.product_version);
            StringBuilder m_StringBuilder = new StringBuilder();
            m_StringBuilder.Append(sServerKey);
            m_StringBuilder.Append(sProductid);
            m_StringBuilder.Append(targetfile.product_version);
            m_StringBuilder.Append(mToken);
            para.Add("signature", GetSignature(m_StringBuilder.ToString()));
            para.Add("token", mToken);
            para.Add("account", mNickName);
            UnityWebRequest webrequest = UnityWebRequest.Post(mFirmwareUpgradeAPIS["config"], para);
            webrequest.timeout = 5;
            webrequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webrequest.SendWebRequest();
            if (webrequest.isDone) {
                if (!webrequest.isNetworkError) {
                    Debuger.Log("log_ver1.0", "请求成功：code:" + webrequest.responseCode + " data:" +
                                              webrequest.downloadHandler.text);
                    if (!FirmwareUtils.ParserCFGByContent(webrequest.downloadHandler.text, FirmwareUpgradeDirectory,
                        ref mServerFirmwareRelease)) {
                        Debuger.Log("log_ver1.0", "解析CFG错误");
                        EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                        yield break;
                    }

                    //比较本地固件app和探测固件version		
                    if (File.Exists(AppLocalCfgPath)) {
                        int compare = FirmwareUtils.CompareVersion(mAppFirmwareRelease.version,
                            mServerFirmwareRelease.version);
                        StringBuilder m_StringBuildercache = new StringBuilder();
                        StringBuilder m_StringBuildertar = new StringBuilder();
                        m_StringBuildercache.Append(FirmwareUpgradeDirectory);
                        m_StringBuildercache.Append(mAppFirmwareRelease.version);
                        m_StringBuildertar.Append(FirmwareUpgradeDirectory);
                        m_StringBuildertar.Append(mAppFirmwareRelease.version);
                        m_StringBuildertar.Append(".tar");
                        if (compare != 0) {
                            //不相同，清理老的tar文件
                            try {
                                if (Directory.Exists(m_StringBuildercache.ToString())) {
                                    Directory.Delete(m_StringBuildercache.ToString(), true);
                                }

                                if (File.Exists(m_StringBuildertar.ToString())) {
                                    File.Delete(m_StringBuildertar.ToString());
                                }

                                File.Delete(AppLocalCfgPath);
                            } finally {
                                mAppFirmwareRelease.isValid = false;
                            }
                        }
                    }

                    // The local cfg is overwritten even when the versions match, so it always
                    // holds the latest server response; mAppFirmwareRelease itself is only
                    // refreshed by the next LoadLolcalCfg.
                    Stream stream = new FileStream(AppLocalCfgPath, FileMode.Create, FileAccess.Write,
                        FileShare.Read);
                    StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding("utf-8"));
                    writer.Write(webrequest.downloadHandler.text);
                    writer.Close();
                    stream.Close();

                    Stream stream2 = new FileStream(cfgpathbuilder.ToString(), FileMode.Create, FileAccess.Write,
                        FileShare.Read);
                    stream2.Write(webrequest.downloadHandler.data, 0, webrequest.downloadHandler.data.Length);
                    stream2.Close();
                } else {
                    Debuger.Log("log_ver1.0",
                        "请求失败：code:" + webrequest.responseCode + " error:" + webrequest.error);
                    EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                    yield break;
                }
            } else {
                Debuger.Log("log_ver1.0", "请求失败：code:" + webrequest.responseCode + " error:" + webrequest.error);
                EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckFailed);
                yield break;
            }

            EventMachine.SendEvent(FUEventID.Event_GetServerCfgFinish, CheckingState.CheckSuccece);
        }

        /// <summary>
        /// Starts every missing module's download in the same frame, smallest first in the order
        /// CalculateNeedDownModule sorted, each with its own signed parameters; byte counts feed
        /// ReceiveData and each finished file goes to mudulesigComplete.
        /// </summary>
        private IEnumerator DownloadSIG() {
            CalculateNeedDownModule();

            Debuger.Log("log_ver1.0", "开始下载固件");
            if (!mFirmwareUpgradeAPIS.ContainsKey("firm")) {
                Debuger.Log("log_ver1.0", "没有获取到firm的api");
                yield break;
            }

            if (mNeedDownModulList.Count > 0) {
                foreach (FirmwareModule module in mNeedDownModulList) {
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    StringBuilder m_StringBuilder = new StringBuilder();
                    m_StringBuilder.Append(sServerKey);
                    m_StringBuilder.Append(sProductid);
                    m_StringBuilder.Append(mServerFirmwareRelease.version);
                    m_StringBuilder.Append(module.id);
                    m_StringBuilder.Append(module.version);
                    m_StringBuilder.Append(mToken);
                    para.Add("signature", GetSignature(m_StringBuilder.ToString()));
                    para.Add("product_id", sProductid);
                    para.Add("product_version", mServerFirmwareRelease.version);
                    para.Add("module_id", module.id);
                    para.Add("module_version", module.version);
                    // Only the file name is sent: after converting backslashes, everything up to
                    // the last slash is dropped, so "dir\sub\m.sig" becomes "m.sig".
                    string tempfilename = module.filename.Replace('\\', '/');
                    tempfilename = tempfilename.Substring(tempfilename.LastIndexOf('/') + 1);

                    para.Add("filename", tempfilename);
                    para.Add("token", mToken);
                    para.Add("account", mNickName);
                    FirmwareDownloadFileHandler filehandler =
                        FirmwareDownlaodFile._Instance.StartDownload(mFirmwareUpgradeAPIS["firm"],
                            module.filename, para);
                    if (filehandler != null) {
                        filehandler.RegisteProgressBack(Progress1);
                        filehandler.RegisteReceiveTotalLengthBack(Total);
                        filehandler.RegisteCompleteBack(mudulesigComplete);
                        filehandler.RegisteReceiveLength(ReceiveData);
                    }
                }
            }
        }

        #endregion

        //--------------------------------------

        public void CalculateNeedDownModule() {
            mNeedDownModulList.Clear();
            if (mServerFirmwareRelease != null && mServerFirmwareRelease.isValid) {
                mNeedDownTotalSize = 0;
                mHadDownTotalSize = 0;
                foreach (FirmwareModule module in mServerFirmwareRelease.mModuleList) {
                    if (!string.IsNullOrEmpty(module.filename)) {
                        mNeedDownTotalSize += module.size;
                        if (!File.Exists(module.filename)) {
                            mNeedDownModulList.Add(module);

                            //统计下载的文件大小,断点续传下载文件大小
                            if (File.Exists(module.filename + ".temp")) {
                                FileInfo fileInfo = null;
                                try {
                                    fileInfo = new FileInfo(module.filename + ".temp");
                                    if (fileInfo != null && fileInfo.Exists) {
                                        // A .temp file that cannot be read is skipped and just
                                        // counts as zero bytes.
                                        mHadDownTotalSize += (int) fileInfo.Length;
                                    }
                                } catch (Exception) {
                                }
                            }
                        } else {
                            mHadDownTotalSize += module.size;
                        }
                    }
                }

                // Sorted by ascending size, which is the order DownloadSIG starts the requests in.
                mNeedDownModulList.Sort((s1, s2) => s1.size.CompareTo(s2.size));
            } else {
                // This branch leaves mHadDownTotalSize unchanged and queues nothing.
                if (mAppFirmwareRelease != null && mAppFirmwareRelease.isValid) {
                    mNeedDownTotalSize = 0;
                    foreach (FirmwareModule module in mAppFirmwareRelease.mModuleList) {
                        if (!string.IsNullOrEmpty(module.filename)) {
                            mNeedDownTotalSize += module.size;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the note of the newest version for the current language and picks the key the
        /// server uses for that language, with en as the fallback; the text is URL-unescaped, and
        /// an empty string is returned when there is no list, no note or no entry.
        /// </summary>
        private string GetReleaseNote() {
            List<VersionFile> tempList = GetVersionFileListByLanguageType(Languages.CurrentLanguageType);
            if (tempList.Count < 1) {
                return "";
            }

            VersionFile targetfile = getHigestVersionFile(tempList);
            if (targetfile != null && targetfile.release_note != null) {
                object temp = null;
                if (Languages.CurrentLanguageType == BRIRERELLanguageType.zh ||
                    Languages.CurrentLanguageType == BRIRERELLanguageType.zhHant) {
                    targetfile.release_note.TryGetValue("zh_cn", out temp);
                } else if (Languages.CurrentLanguageType == BRIRERELLanguageType.en) {
                    targetfile.release_note.TryGetValue("en", out temp);
                } else if (Languages.CurrentLanguageType == BRIRERELLanguageType.ja) {
                    targetfile.release_note.TryGetValue("ja", out temp);
                } else {
                    targetfile.release_note.TryGetValue("en", out temp);
                }

                string strRet = "";
                if (temp != null) {
                    strRet = temp.ToString();
                    strRet = WWW.UnEscapeURL(strRet);
                }

                return strRet;
            } else {
                return "";
            }
        }

        public void UpdateWaitDownInfo() {
            CalculateNeedDownModule();
            string note = GetReleaseNote();
            EventMachine.SendEvent(FUEventID.Event_UIUpdateWaitDownInfo,
                mServerFirmwareRelease.version, mNeedDownTotalSize, mServerFirmwareRelease.from, note);
        }

        public void UpdateWaitInstallInfo() {
            CalculateNeedDownModule();
            string note = GetReleaseNote();
            EventMachine.SendEvent(FUEventID.Event_UIUpdateWaitInstallInfo, mBatteryPowerPercent,
                mAppFirmwareRelease.version, mNeedDownTotalSize, mAppFirmwareRelease.from, note);
        }

        /// <summary>
        /// Deletes the tar of the cached version before StartTar recreates it, so an earlier
        /// partial archive never reaches the device.
        /// </summary>
        public void TarSig() {
            StringBuilder m_StringBuilder = new StringBuilder();
            m_StringBuilder.Append(FirmwareUpgradeDirectory);
            m_StringBuilder.Append(mAppFirmwareRelease.version);
            m_StringBuilder.Append(".tar");
            if (File.Exists(m_StringBuilder.ToString())) {
                File.Delete(m_StringBuilder.ToString());
            }

            U3DSingleton<LogicRoot>.Instance.StartCoroutine(StartTar());
        }

        /// <summary>
        /// Lower-cases the digest string from FilesHelper.md5 so the server always receives one
        /// letter case.
        /// </summary>
        private string GetSignature(string info) {
            return FilesHelper.md5(info).ToLower();
        }

        /// <summary>
        /// Succeeds when the response is a JSON object holding an "apis" object, even if that
        /// object has none of the expected keys; the later steps check for the keys they need. Keys
        /// present overwrite older URLs, and keys absent keep the previous entry.
        /// </summary>
        private bool ParseConfigRespose(string json) {
            if (string.IsNullOrEmpty(json)) {
                return false;
            }

            Dictionary<string, object> dic = Json.Deserialize(json) as Dictionary<string, object>;
            if (dic == null) {
                return false;
            }

            object temp = null;
            dic.TryGetValue("apis", out temp);
            if (temp != null) {
                Dictionary<string, object> dicTest = temp as Dictionary<string, object>;
                if (dicTest != null) {
                    object obj = null;
                    dicTest.TryGetValue("config", out obj);
                    if (obj != null) {
                        mFirmwareUpgradeAPIS["config"] = obj.ToString();
                    }

                    obj = null;
                    dicTest.TryGetValue("firm", out obj);
                    if (obj != null) {
                        mFirmwareUpgradeAPIS["firm"] = obj.ToString();
                    }

                    obj = null;
                    dicTest.TryGetValue("allfile", out obj);
                    if (obj != null) {
                        mFirmwareUpgradeAPIS["allfile"] = obj.ToString();
                    }

                    obj = null;
                    dicTest.TryGetValue("test", out obj);
                    if (obj != null) {
                        mFirmwareUpgradeAPIS["test"] = obj.ToString();
                    }

                    obj = null;
                    dicTest.TryGetValue("down", out obj);
                    if (obj != null) {
                        mFirmwareUpgradeAPIS["down"] = obj.ToString();
                    }
                } else {
                    return false;
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the target only after the empty check. Each entry is added before it is checked
        /// to be an object, so a non-object entry leaves a blank VersionFile at the end and returns
        /// false, while earlier entries stay. All four fields are optional.
        /// </summary>
        private bool ParseVersionList(string json, List<VersionFile> mVersionFileList) {
            if (string.IsNullOrEmpty(json)) {
                return false;
            }

            mVersionFileList.Clear();
            List<object> listJson = Json.Deserialize(json) as List<object>;
            if (listJson == null) {
                return false;
            }

            for (int i = 0; i < listJson.Count; i++) {
                VersionFile file = new VersionFile();
                mVersionFileList.Add(file);
                Dictionary<string, object> jsonData = listJson[i] as Dictionary<string, object>;
                if (jsonData == null) {
                    return false;
                }

                object temp = null;
                jsonData.TryGetValue("product_version", out temp);
                if (temp != null) {
                    file.product_version = temp.ToString();
                }

                temp = null;
                jsonData.TryGetValue("flow", out temp);
                if (temp != null) {
                    file.flow = temp.ToString();
                }

                temp = null;
                jsonData.TryGetValue("released_time", out temp);
                if (temp != null) {
                    file.released_time = temp.ToString();
                }

                temp = null;
                jsonData.TryGetValue("release_note", out temp);
                if (temp != null) {
                    file.release_note = temp as Dictionary<string, object>;
                }
            }

            return true;
        }

        /// <summary>
        /// Linear maximum by CompareVersion: only a strictly newer entry replaces the current best,
        /// so among equal versions the first one wins; null comes back only for an empty or null
        /// list.
        /// </summary>
        private VersionFile getHigestVersionFile(List<VersionFile> pList) {
            if (pList == null || pList.Count <= 0) {
                return null;
            }

            if (pList.Count == 1) {
                return pList[0];
            }

            VersionFile pVersionFile = pList[0];

            for (int i = 0; i < pList.Count; i++) {
                if (FirmwareUtils.CompareVersion(pList[i].product_version, pVersionFile.product_version) == 1) {
                    pVersionFile = pList[i];
                }
            }

            return pVersionFile;
        }

        #region 下载回调方法

        private void Complete(string path) {
            Debuger.Log("log_ver1.0", "下载完成，文件路径=>" + path);
        }

        /// <summary>
        /// Registered as callbacks but intentionally empty; total size and progress come from
        /// CalculateNeedDownModule and ReceiveData instead.
        /// </summary>
        private void Total(int length) {
        }

        private void Progress1(float progress) {
        }

        /// <summary>
        /// Adds each received chunk to the downloaded total shown by StateDownloading and watched
        /// by its stall check.
        /// </summary>
        private void ReceiveData(int lenght) {
            mHadDownTotalSize += lenght;
        }

        /// <summary>
        /// Matches the finished path exactly against module filenames; unknown paths are ignored.
        /// Removing the last queued module raises Event_DownloadFinih once.
        /// </summary>
        private void mudulesigComplete(string path) {
            Debuger.Log("log_ver1.0", "下载完成，文件路径=>" + path);
            FirmwareModule module = mNeedDownModulList.Find((s1) => { return s1.filename == path; });
            if (module == null) {
                return;
            }

            //如果下完了，那个关系module，通知外面
            mNeedDownModulList.Remove(module);
            if (mNeedDownModulList.Count <= 0) {
                Debuger.Log("log_ver1.0", "aaaa dddd cccc");
                EventMachine.SendEvent(FUEventID.Event_DownloadFinih);
            }
        }

        //连接探测，没有连接就不处理GetServerConnectStatus
        private bool mStartTestServerConnect = false;

        /// <summary>
        /// Registered globally on the downloader in start(); it reacts only while Downloading, and
        /// starts at most one connectivity probe at a time.
        /// </summary>
        private void sigDownError(string Path) {
            if ((FirmwareUpgradeState) mStateMachine.CurrentStateKey() == FirmwareUpgradeState.Downloading && !mStartTestServerConnect) {
                //测试下服务器的链接
                mStartTestServerConnect = true;
                U3DSingleton<LogicRoot>.Instance.StartCoroutine(TestServerConnect());
            }
        }

        #endregion

        /// <summary>
        /// Sends the same signed request as GetAPI purely as a reachability probe: any response
        /// without a network error counts as success, whatever its content.
        /// </summary>
        private IEnumerator TestServerConnect() {
            Debuger.Log("log_ver1.0", "测试服务器是否可以连接");
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("time", UserCenterManager.GetTimeStamp());
            para.Add("os", "android");
            para.Add("version", Application.version);
            StringBuilder sbd = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in para) {
                sbd.Append(kvp.Value);
            }

            sbd.Append(sServerKey);
            para.Add("signature", GetSignature(sbd.ToString()));
            string apiurl = BRIRERELServerURLManager.defaultManager().GetURLString(
                BRIRERELServerURL.FirmwareAddress, NetworkConst.isDebug);
            UnityWebRequest webrequest = UnityWebRequest.Post(apiurl, para);
            webrequest.timeout = 5;
            webrequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webrequest.SendWebRequest();
            EventMachine.SendEvent(FUEventID.Event_GetServerConnectStatus, !webrequest.isNetworkError);
            mStartTestServerConnect = false;
        }

        /// <summary>
        /// Packs the files of &lt;dir&gt;/&lt;version&gt;/ that FirmwareUtils.CanCopy accepts into
        /// &lt;dir&gt;/&lt;version&gt;.tar using bare file names, so the archive is flat. It yields
        /// one frame per file to spread the work across frames, closes archive and stream, then
        /// reports the path.
        /// </summary>
        private IEnumerator StartTar() {
            StringBuilder m_StringBuilder1 = new StringBuilder();
            m_StringBuilder1.Append(FirmwareUpgradeDirectory);
            m_StringBuilder1.Append(mAppFirmwareRelease.version);
            m_StringBuilder1.Append(".tar");
            StringBuilder m_StringBuilder2 = new StringBuilder();
            m_StringBuilder2.Append(FirmwareUpgradeDirectory);
            m_StringBuilder2.Append(mAppFirmwareRelease.version);
            m_StringBuilder2.Append("/");
            Stream outStream = File.Create(m_StringBuilder1.ToString());
            using (TarArchive archive = TarArchive.CreateOutputTarArchive(outStream, 20)) {
                DirectoryInfo directoryInfo = new DirectoryInfo(m_StringBuilder2.ToString());
                foreach (FileInfo file in directoryInfo.GetFiles()) {
                    string name = file.Name;
                    if (FirmwareUtils.CanCopy(name)) {
                        TarEntry tarentry = TarEntry.CreateEntryFromFile(file.FullName);
                        tarentry.Name = name;
                        archive.WriteEntry(tarentry, false);
                        yield return new WaitForEndOfFrame();
                    }
                }

                if (archive != null) {
                    archive.Close();
                }
            }

            if (outStream != null) {
                outStream.Close();
            }

            EventMachine.SendEvent(FUEventID.Event_TarFinish, m_StringBuilder1.ToString());
        }

        /// <summary>
        /// True only when all four wheel ESC types are in the working device list.
        /// </summary>
        private bool GetMotorDeviceAllOnline() {
            List<BRIRERELRobotDeviceType> listBool = mController.GetWorkingDeviceIDList();
            return listBool.Contains(BRIRERELRobotDeviceType.ESC_WHEEL0) && listBool.Contains(BRIRERELRobotDeviceType.ESC_WHEEL1) &&
                   listBool.Contains(BRIRERELRobotDeviceType.ESC_WHEEL2) && listBool.Contains(BRIRERELRobotDeviceType.ESC_WHEEL3);
        }

        /// <summary>
        /// Device state codes whose presence on any working device counts as a chassis address
        /// conflict.
        /// </summary>
        private List<int> NotWantToShow = new List<int>()
            {16809994, 16809995, 16809996, 16809997};

        /// <summary>
        /// Indexes the state map directly, so GetWorkingDeviceState must hold an entry for every
        /// device type value; the first matching code ends the search with true.
        /// </summary>
        private bool GetChassisAddressConflict() {
            foreach (BRIRERELRobotDeviceType itemType in Enum.GetValues(typeof(BRIRERELRobotDeviceType))) {
                Dictionary<BRIRERELRobotDeviceType, List<int>> mSubDevices = mController.GetWorkingDeviceState();
                if (mSubDevices[itemType].Count > 0) {
                    for (int i = 0; i < mSubDevices[itemType].Count; i++) {
                        if (NotWantToShow.Contains(mSubDevices[itemType][i])) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool IsBatteryOnline() {
            return mController.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_BATTERY);
        }

        /// <summary>
        /// Gamepad version is shown as this default until the gamepad reports its version.
        /// </summary>
        private string mGamePadVersion = "00.00.00.00";
        private bool mGamePadisConect = false;

        /// <summary>
        /// On reconnect after a gamepad upgrade it shows success and clears both flags, then pulls
        /// the version asynchronously into GamePadVersion; on disconnect it just refreshes the view
        /// with the last known version.
        /// </summary>
        private void OnGamePadConnect(params object[] args) {
            Debuger.Log("log_ver1.0", "SystemFirmwareUpgrade OnGamePadConnect");
            mGamePadisConect = (bool) args[0];
            if (mGamePadisConect) {
                if (mGamePadRebooting && mFirmwareUpgradeController.mGamePadIsUpgrading) {
                    mGamePadRebooting = false;
                    mFirmwareUpgradeController.mGamePadIsUpgrading = false;
                    Toast.MakeMessage(Languages.GetTextByKey("firmware_upgrade_gamepad_suc"),
                        ToastSheme.Sucess);
                }

                mController.PullValue(BRIRERELKeys.BRIRERELRobomasterGamePadFirmwareVersion, GamePadVersion);
            } else {
                UpdateGamePadVersionInfo();
            }
        }

        /// <summary>
        /// Reports arriving during a gamepad upgrade are ignored, so the old version is not shown
        /// as current before the reboot.
        /// </summary>
        private void GamePadVersion(params object[] args) {
            Debuger.Log("log_ver1.0", "GamePadVersion:" + args[0]);
            if (!mFirmwareUpgradeController.mGamePadIsUpgrading) {
                BRIRERELResult jsonResult = (BRIRERELResult) args[0];
                mGamePadVersion = jsonResult.Value.StringValue;
                UpdateGamePadVersionInfo();
            }
        }

        private void OnGetAppGamePadVersion(params object[] args) {
            UpdateGamePadVersionInfo();
        }

        private void UpdateGamePadVersionInfo() {
            string serverVersion = "0.0.0.0";
            string serverVersionFilePath = "";
            if (mAppFirmwareRelease.isValid) {
                for (int i = 0; i < mAppFirmwareRelease.mModuleList.Count; i++) {
                    if (mAppFirmwareRelease.mModuleList[i].id == "0600") {
                        serverVersion = mAppFirmwareRelease.mModuleList[i].version;
                        serverVersionFilePath = mAppFirmwareRelease.mModuleList[i].filename;
                        break;
                    }
                }
            }

            EventMachine.SendEvent(FUEventID.Event_GamePadAppFrimVersionInfo,
                mFirmwareUpgradeController.mGamePadIsUpgrading, mGamePadisConect, mGamePadVersion,
                FirmwareUtils.CompareVersion(serverVersion, mGamePadVersion), serverVersionFilePath);
        }

        public bool IsUserClickDownload // is Manual Download
        {
            get { return mIsUserClickDownload; }
            set { mIsUserClickDownload = value; }
        }

        /// <summary>
        /// Reads the login first, clears cached data, then builds the state machine. Initialize is
        /// entered only when logged in; otherwise OnLoginSucess starts the flow later. The final
        /// call pulls the encrypted flag for a device that is already connected.
        /// </summary>
        public void start() {
            mIsLogin = Singleton<AccountManager>.Instance.CheckIsLogin();
            mToken = Singleton<AccountManager>.Instance.SignProfileModel.token;
            mNickName = Singleton<AccountManager>.Instance.SignProfileModel.email;
            mFirmwareUpgradeAPIS.Clear();
            foreach (KeyValuePair<BRIRERELLanguageType, List<VersionFile>> item in mVersionFileDic) {
                if (item.Value != null) {
                    item.Value.Clear();
                }
            }

            mNeedDownModulList.Clear();

            mFirmwareUpgradeController = Singleton<BRIRERELServiceManager>.Instance.FirmwareUpgrade;
            mController = ControllerFactory.GetControl(ConnectMode.Real);

            mStateMachine = new StateMachine<SystemFirmwareUpgrade>(this);
            RegisterStates();
            // Product paths are set before the first state runs, because LoadLolcalCfg reads them
            // on entry.
            SetCurrentProductID(ProductIdentifyManager.defaultManager().ProductType);
            if (mIsLogin) {
                mStateMachine.SetCurrentState(FirmwareUpgradeState.Initialize);
            }

            ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductChanged;
            EventMachine.Register(CommonEventID.Event_Logic_EnterFirmwareUpgrade, OnLogicFirmwareUpgrade);
            EventMachine.Register(CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnOpenFirmwareUpgradeView);
            EventMachine.Register(FUEventID.Event_UI2Exit, OnCloseFirmwareUpgrade);
            EventMachine.Register(FUEventID.Event_GetCurrentState, OnGetCurrentState);
            EventMachine.Register(FUEventID.Event_GetDeviceCfg, OnGetDeviceCfg);
            EventMachine.Register(FUEventID.Event_GetAppCacheCfg, OnGetAppCacheCfg);
            EventMachine.Register(FUEventID.Event_UIGetGamePadAppFirmVersion, OnGetAppGamePadVersion);
            EventMachine.Register(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);
            EventMachine.Register(CommonEventID.Event_UIView_DeviceRequestUpgrade, OnDeviceRequestUpgrade);

            // Two listeners share the connection key: one forwards connect changes to the states,
            // the other handles the encrypted flag and upgrade-result reset.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnDeviceConnectChange, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnRobomasterBatteryPowerPercent, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);


            mFirmwareUpgradeController.AddFirmwareUpgradeCfgCallback(OnReceiveDeviceCfg);
            mFirmwareUpgradeController.AddFirmwareUpgradeCfgStatusCallback(OnReceiveDeviceCfgStatus);
            mFirmwareUpgradeController.AddFirmwareUpgradeTransforCallback(OnReceiveUploadProgress);
            mFirmwareUpgradeController.AddFirmwareUpgradeTransforStatusCallback(OnReceiveUploadStatus);
            mFirmwareUpgradeController.AddFirmwareUpgradeProgressCallback(OnReceiveUpgradeProgress);
            mFirmwareUpgradeController.AddFirmwareUpgradeStatusCallback(OnReceiveUpgradeStatus);
            mFirmwareUpgradeController.AddFirmwareUpgradeRebootCallback(OnDeviceReboot);
            mFirmwareUpgradeController.AddGamePadFirmwareUpgradeStatusCallback(OnGamePadUpgradeStatus);
            FirmwareDownlaodFile._Instance.RegisteCompleteBack(sigDownError);
            OnRobomasterConnection(mController.IsConnect());
        }

        /// <summary>
        /// Mirrors start(): it clears the cached data and removes every listener and callback that
        /// start() added.
        /// </summary>
        public void stop() {
            mFirmwareUpgradeAPIS.Clear();
            foreach (KeyValuePair<BRIRERELLanguageType, List<VersionFile>> item in mVersionFileDic) {
                if (item.Value != null) {
                    item.Value.Clear();
                }
            }

            mNeedDownModulList.Clear();

            ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductChanged;
            EventMachine.Unregister(CommonEventID.Event_Logic_EnterFirmwareUpgrade, OnLogicFirmwareUpgrade);
            EventMachine.Unregister(CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnOpenFirmwareUpgradeView);
            EventMachine.Unregister(FUEventID.Event_UI2Exit, OnCloseFirmwareUpgrade);
            EventMachine.Unregister(FUEventID.Event_GetCurrentState, OnGetCurrentState);
            EventMachine.Unregister(FUEventID.Event_GetDeviceCfg, OnGetDeviceCfg);
            EventMachine.Unregister(FUEventID.Event_GetAppCacheCfg, OnGetAppCacheCfg);
            EventMachine.Unregister(FUEventID.Event_UIGetGamePadAppFirmVersion, OnGetAppGamePadVersion);
            EventMachine.Unregister(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);
            EventMachine.Unregister(CommonEventID.Event_UIView_DeviceRequestUpgrade, OnDeviceRequestUpgrade);


            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnDeviceConnectChange, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnRobomasterBatteryPowerPercent, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);

            mFirmwareUpgradeController.RemoveFirmwareUpgradeCfgCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeCfgStatusCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeTransforCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeTransforStatusCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeProgressCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeStatusCallback();
            mFirmwareUpgradeController.RemoveFirmwareUpgradeRebootCallback();
            mFirmwareUpgradeController.RemoveGamePadFirmwareUpgradeStatusCallback();
            FirmwareDownlaodFile._Instance.UnRegisteCompleteBack(sigDownError);
        }

        /// <summary>
        /// The state machine updates first; reachability is stored before Event_NetChange is sent,
        /// so handlers read the new value. The device-request poll runs only while connected and
        /// with no prompt pending. Example: counting from 0, checks happen at frames 60 through
        /// 960; the reset after 1001 puts the next check at 60, 101 frames later.
        /// </summary>
        public void update() {
            mStateMachine.Update();
            //probe network change
            if (mNetworkState != Application.internetReachability) {
                mNetworkState = Application.internetReachability;
                EventMachine.SendEvent(FUEventID.Event_NetChange);
            }

            /*find device request upgrade*/
            if (mController == null || !mController.IsConnect() || mIsDeviceReqestUpgrade) {
                return;
            }

            mFrame++;
            if (mFrame % 60 == 0) {
                //电池离线
                if (mController.GetWorkingDeviceMessageList().Contains(16777232) == false &&
                    mController.GetWorkingDeviceMessageList().Contains(16809988)) {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_DeviceRequestUpgrade);
                }
            }

            if (mFrame > 1000) {
                mFrame = 0;
            }
        }

        /// <summary>
        /// Only a real change of product type re-targets paths and restarts from Initialize;
        /// repeated notifications for the same type do nothing.
        /// </summary>
        private void OnProductChanged(BRIRERELProductCategory category, BRIRERELProductType productType) {
            if (mCurrentProducType != productType) {
                Debuger.Log("log_ver1.0", "切换了产品:" + productType);
                SetCurrentProductID(productType);
                mStateMachine.ChangeState(FirmwareUpgradeState.Initialize);
            }
        }

        private BRIRERELProductType mCurrentProducType;

        /// <summary>
        /// Resets the server and app releases and points all static paths at the product's folders;
        /// the device release is kept. A type other than the three listed changes only
        /// mCurrentProducType.
        /// </summary>
        private void SetCurrentProductID(BRIRERELProductType productType) {
            mCurrentProducType = productType;
            Debuger.Log("log_ver1.0", "切换到 " + productType + " 的设备固件升级");
            switch (productType) {
                case BRIRERELProductType.RoboMaster_S1:
                    sProductid = "xw607";
                    mServerFirmwareRelease.Reset();
                    mAppFirmwareRelease.Reset();
                    sFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgrade/";
                    sAppLocalCfgPath = Common.DataPath + "FirmwareUpgrade/applocalcfg.cfg";

                    sEncryptedFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgradeEncrypted/";
                    sEncryptedAppLocalCfgPath = Common.DataPath + "FirmwareUpgradeEncrypted/applocalcfg.cfg";
                    break;
                case BRIRERELProductType.RoboMaster_EP:
                    sProductid = "xw607";
                    mServerFirmwareRelease.Reset();
                    mAppFirmwareRelease.Reset();
                    sFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgrade/";
                    sAppLocalCfgPath = Common.DataPath + "FirmwareUpgrade/applocalcfg.cfg";

                    sEncryptedFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgradeEncrypted/";
                    sEncryptedAppLocalCfgPath = Common.DataPath + "FirmwareUpgradeEncrypted/applocalcfg.cfg";
                    break;
                case BRIRERELProductType.RoboMaster_EDU:
                    sProductid = "xw607edu";
                    mServerFirmwareRelease.Reset();
                    mAppFirmwareRelease.Reset();
                    sFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgrade_EDU/";
                    sAppLocalCfgPath = Common.DataPath + "FirmwareUpgrade_EDU/applocalcfg.cfg";

                    sEncryptedFirmwareUpgradeDirectory = Common.DataPath + "FirmwareUpgradeEncrypted_EDU/";
                    sEncryptedAppLocalCfgPath = Common.DataPath + "FirmwareUpgradeEncrypted_EDU/applocalcfg.cfg";
                    break;
            }
        }

        /// <summary>
        /// Tells the app shell to close the upgrade view and clears the global upgrading flag.
        /// </summary>
        private void OnCloseFirmwareUpgrade(params object[] args) {
            EventMachine.SendEvent(CommonEventID.Event_Logic_FirmwareUpgrade, false);
            mIsOpenFirmwareView = false;
            GlobeValue.IsInUpgrading = false;
        }

        /// <summary>
        /// Replies to the UI's state query by re-sending the current state key and the
        /// manual-download flag.
        /// </summary>
        private void OnGetCurrentState(params object[] args) {
            EventMachine.SendEvent(FUEventID.Event_UIChangeState, mStateMachine.CurrentStateKey(),
                IsUserClickDownload);
        }

        /// <summary>
        /// Replays the device cfg result on request, with the version on success; it goes out as
        /// the same event that StateCheckingCfg handles.
        /// </summary>
        private void OnGetDeviceCfg(params object[] args) {
            if (mDeviceFirmwareRelease.isReceiveCfg) {
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckSuccece,
                    mDeviceFirmwareRelease.version);
            } else {
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
            }
        }

        /// <summary>
        /// Sends a fixed placeholder version when the cache is invalid so the UI always receives a
        /// string.
        /// </summary>
        private void OnGetAppCacheCfg(params object[] args) {
            if (mAppFirmwareRelease.isValid) {
                EventMachine.SendEvent(FUEventID.Event_UIUpdateAppCacheVersion, mAppFirmwareRelease.version);
            } else {
                EventMachine.SendEvent(FUEventID.Event_UIUpdateAppCacheVersion, "00.00.00");
            }
        }

        /// <summary>
        /// Sends a status held back by OnReceiveUpgradeStatus exactly once, once the upgrade logic
        /// has been entered.
        /// </summary>
        private void OnLogicFirmwareUpgrade(params object[] args) {
            if (mNeedSowUpgradeStatus) {
                mNeedSowUpgradeStatus = false;
                EventMachine.SendEvent(FUEventID.Event_UpgradeStatus, mUpgradeStatus);
            }
        }

        /// <summary>
        /// Refreshes credentials, resets the releases for the current product and restarts from
        /// Initialize so the chain runs with the new token.
        /// </summary>
        public void OnLoginSucess(params object[] args) {
            Debuger.Log("log_ver1.0", "登陆成功");
            mIsLogin = true;
            mToken = Singleton<AccountManager>.Instance.SignProfileModel.token;
            mNickName = Singleton<AccountManager>.Instance.SignProfileModel.email;
            SetCurrentProductID(mCurrentProducType);
            mStateMachine.ChangeState(FirmwareUpgradeState.Initialize);
        }

        /// <summary>
        /// Opening the view from an idle or final state forces a fresh check, with the one-second
        /// hold when coming from the failed state; during active states it only re-sends the
        /// current state.
        /// </summary>
        private void OnOpenFirmwareUpgradeView(params object[] args) {
            ModuleType moduleType = (ModuleType) args[0];
            if (moduleType == ModuleType.MT_FirmwareUpgrade) {
                mIsOpenFirmwareView = true;
                FirmwareUpgradeState currentState = (FirmwareUpgradeState) mStateMachine.CurrentStateKey();
                if (currentState == FirmwareUpgradeState.LoadCheckCfgFailed ||
                    currentState == FirmwareUpgradeState.LastVersion ||
                    currentState == FirmwareUpgradeState.HaveNewCfgDown ||
                    currentState == FirmwareUpgradeState.WaitInstall) {
                    if (currentState == FirmwareUpgradeState.LoadCheckCfgFailed) {
                        mNeedWaitChecking = true;
                    }

                    mStateMachine.ChangeState(FirmwareUpgradeState.LoadCheckingCfg);
                } else {
                    EventMachine.SendEvent(FUEventID.Event_UIChangeState, mStateMachine.CurrentStateKey(),
                        IsUserClickDownload);
                }
            }
        }

        /// <summary>
        /// On disconnect it clears the device release and battery, fails any device check and
        /// closes a pending device-request prompt; connect and disconnect are both forwarded to the
        /// active state.
        /// </summary>
        private void OnDeviceConnectChange(params object[] args) {
            bool isConnect = (bool) args[0];
            if (!isConnect) {
                mDeviceFirmwareRelease.Reset();
                mBatteryPowerPercent = 0;
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
                if (mIsDeviceReqestUpgrade) {
                    mIsDeviceReqestUpgrade = false;
                    InfoShow.ClosePrompt();
                }
            }

            EventMachine.SendEvent(FUEventID.Event_DeviceConectChange, isConnect);
        }

        /// <summary>
        /// Ignores its arguments and asks the controller directly: when connected it pulls the
        /// encrypted flag, when not it resets the controller's received upgrade result.
        /// </summary>
        private void OnRobomasterConnection(params object[] args) {
            if (mController.IsConnect()) {
                mController.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemIsEncryptedFirmware, OnCallbackDeviceEncryted);
            } else {
                mFirmwareUpgradeController.ResetReceiveUpgradeResult();
            }
        }

        private void OnRobomasterBatteryPowerPercent(params object[] args) {
            int i = (int) args[0];
            Debuger.Log("log_ver1.0", "SystemFirmwareUpgrade: OnRobomasterBatteryPowerPercent:" + i);
            mBatteryPowerPercent = i;
            EventMachine.SendEvent(FUEventID.Event_DeviceBatteryChange, mBatteryPowerPercent);
        }

        /// <summary>
        /// isReceiveCfg is set before parsing, so even an unparsable cfg counts as received and
        /// StateCheckingCfg will not wait for it again. Event_RobotDeviceCfg is sent either way
        /// with whatever version the parse left.
        /// </summary>
        private void OnReceiveDeviceCfg(string args) {
            Debuger.Log("log_ver1.0", "收到设备cfg");
            mDeviceFirmwareRelease.Reset();
            mDeviceFirmwareRelease.isReceiveCfg = true;
            if (!FirmwareUtils.ParserCFGByContent(args, FirmwareUpgradeDirectory, ref mDeviceFirmwareRelease)) {
                mDeviceFirmwareRelease.isValid = false;
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
            } else {
                mDeviceFirmwareRelease.isValid = true;
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckSuccece,
                    mDeviceFirmwareRelease.version);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("version", mDeviceFirmwareRelease.version);
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_firmware_version", dict);
            }

            EventMachine.SendEvent(CommonEventID.Event_RobotDeviceCfg, mDeviceFirmwareRelease.version);
        }

        /// <summary>
        /// A nonzero status means the device could not supply its cfg, so the result is recorded as
        /// received but invalid; zero is ignored, because the cfg itself arrives through
        /// OnReceiveDeviceCfg.
        /// </summary>
        private void OnReceiveDeviceCfgStatus(int args) {
            if (args != 0) {
                mDeviceFirmwareRelease.Reset();
                mDeviceFirmwareRelease.isReceiveCfg = true;
                mDeviceFirmwareRelease.isValid = false;
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
                EventMachine.SendEvent(CommonEventID.Event_RobotDeviceCfg, mDeviceFirmwareRelease.version);
            }
        }

        private void OnReceiveUploadProgress(int args) {
            mUpdataUploadProgress = args;
        }

        private void OnReceiveUploadStatus(int status) {
            EventMachine.SendEvent(FUEventID.Event_UploadStatus, status);
        }

        /// <summary>
        /// Progress can arrive outside the upgrade states, for example after the device itself
        /// started an upgrade; it then switches to DeviceUpgradeing after 1.1 seconds and, with the
        /// view closed, asks the shell to open it and sets the global upgrading flag.
        /// </summary>
        private void OnReceiveUpgradeProgress(int args) {
            mUpdateUpgradeProgress = args;
            if ((FirmwareUpgradeState) mStateMachine.CurrentStateKey() != FirmwareUpgradeState.DeviceUpgradeing &&
                (FirmwareUpgradeState) mStateMachine.CurrentStateKey() != FirmwareUpgradeState.WaitDeviceReboot) {
                Singleton<ClockMachine>.Instance.CreateClock(1.1f, () => {
                    mStateMachine.ChangeState(FirmwareUpgradeState.DeviceUpgradeing);
                    if (!mIsOpenFirmwareView) {
                        EventMachine.SendEvent(CommonEventID.Event_Logic_FirmwareUpgrade, true);
                        GlobeValue.IsInUpgrading = true;
                    }
                });
            }
        }

        /// <summary>
        /// With the view closed, the status is stored for OnLogicFirmwareUpgrade after a 1.1 second
        /// delay and the view is requested; with it open, the status is forwarded to the current
        /// state immediately.
        /// </summary>
        private void OnReceiveUpgradeStatus(int status) {
            if (!mIsOpenFirmwareView) {
                Singleton<ClockMachine>.Instance.CreateClock(1.1f, () => {
                    EventMachine.SendEvent(CommonEventID.Event_Logic_FirmwareUpgrade, true);
                    mNeedSowUpgradeStatus = true;
                    mUpgradeStatus = status;
                    GlobeValue.IsInUpgrading = true;
                });
            } else {
                EventMachine.SendEvent(FUEventID.Event_UpgradeStatus, status);
            }
        }

        /// <summary>
        /// Forwards the controller's reboot status, which becomes mRebootType in
        /// StateDeviceUpgradeing.
        /// </summary>
        private void OnDeviceReboot(int status) {
            EventMachine.SendEvent(FUEventID.Event_DeviceReboot, status);
        }

        /// <summary>
        /// Prompts only outside guidance, on the None page, with no upgrade already running and no
        /// prompt pending. The battery must be at 50 percent or more, or read 0 with no battery
        /// device online; for example 30 percent is ignored. Wheel motors must be online with no
        /// chassis conflict. After 1.1 seconds the page is checked again, ack 0 is sent if it
        /// changed, and the prompt answers ack 1 (accept) or ack 0.
        /// </summary>
        private void OnDeviceRequestUpgrade(params object[] args) {
            if (GlobeValue.IsInGuidanceState) {
                return;
            }

            if (mController.GetCurrState() != BRIRERELAppPage.None) {
                return; //不是无状态
            }

            if (mBatteryPowerPercent >= 50 || (mBatteryPowerPercent <= 0 && !IsBatteryOnline())) {
                if (GetChassisAddressConflict() || !GetMotorDeviceAllOnline()) {
                    return;
                }

                if (GlobeValue.IsInUpgrading) {
                    return;
                }

                if (!mIsDeviceReqestUpgrade) {
                    mFrame = 0;
                    mIsDeviceReqestUpgrade = true;
                    Singleton<ClockMachine>.Instance.CreateClock(1.1f, () => {
                        if (mController.GetCurrState() != BRIRERELAppPage.None) {
                            mFirmwareUpgradeController.DeviceRequestUpgradeAck(0);
                            mIsDeviceReqestUpgrade = false;
                        }

                        if (GlobeValue.IsDeviceActivating) {
                            return;
                        }

                        EventMachine.SendEvent(CommonEventID.Event_Logic_WebViewHide, false);
                        InfoShow.ShowSelectPrompt(Languages.GetTextByKey("firmware_upgrade_device_request_desc"), () => {
                                mFirmwareUpgradeController.DeviceRequestUpgradeAck(1);
                                mIsDeviceReqestUpgrade = false;
                                GlobeValue.IsInUpgrading = true;
                            },
                            () => {
                                mFirmwareUpgradeController.DeviceRequestUpgradeAck(0);
                                mIsDeviceReqestUpgrade = false;
                            },
                            Languages.GetTextByKey("firmware_upgrade_device_request_title"),
                            Languages.GetTextByKey("common_cancel"),
                            Languages.GetTextByKey("setting_system_gamepad_firmware_upgrade_btn"));
                    });
                }
            }
        }

        /// <summary>
        /// 0 means the gamepad upgrade started, so version reports are ignored until reconnect; -1
        /// shows the timeout toast; any other value shows the failure prompt; the view is refreshed
        /// in every case.
        /// </summary>
        private void OnGamePadUpgradeStatus(int status) {
            Debuger.Log("log_ver1.0", "OnGamePadUpgradeStatus:" + status);
            if (status == 0) {
                mFirmwareUpgradeController.mGamePadIsUpgrading = true;
                mGamePadRebooting = true;
            } else if (status == -1) {
                Toast.MakeMessage(Languages.GetTextByKey("firmware_upgrade_gamepad_timeout"),
                    ToastSheme.Warning);
            } else {
                InfoShow.ShowPrompt(
                    Languages.GetTextByKey("firmware_upgrade_gamepad_faild_desc"), null,
                    Languages.GetTextByKey("firmware_upgrade_gamepad_faild_title"), "");
            }

            UpdateGamePadVersionInfo();
        }

        /// <summary>
        /// Stores the device's encrypted-firmware flag pulled by OnRobomasterConnection.
        /// </summary>
        private void OnCallbackDeviceEncryted(params object[] args) {
            mDeviceIsEncrypted = ((BRIRERELResult) args[0]).Value.BoolValue;
            Debuger.Log("log_ver1.0", "OnCallbackDeviceEncryted:" + mDeviceIsEncrypted);
        }
    }
}
