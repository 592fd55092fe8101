/*
 * Drives a repeated firmware-upgrade stress test against a connected device and writes a
 * timestamped report of each run. On start it pings the firmware server. If the server answers, it
 * downloads the version list and each version's .cfg.sig file into a local cache; if not, it falls
 * back to that cache. It picks a low and a high version, works out which module files are missing
 * and downloads them. Each upgrade packs one version's folder into a .tar and hands it to the
 * firmware controller. Status events from the device are counted until the configured number of
 * rounds is reached, and state changes go to StateChangeCallback.
 */
using Base.AppService;
using Base.CONTROL;
using Base.TOOL.MiniJSON;
using COMMON;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using BRIREREL.Robot.Advance;
using BRIREREL.Robot.Service.Internal;
using ICSharpCode.SharpZipLib.Tar;
using Module.FirmwareUpgrade;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static BRIREREL.Foundations.BaseEventMachine;
using Module.RMConnection;

namespace Module.InnerTools.View
{
    public class SystemUpgradeTestTool : MonoBehaviour
    {
        /// <summary>
        /// Numeric values are fixed, and 1 has no member. Only transitions made through the
        /// mUpgradeState property reach StateChangeCallback.
        /// </summary>
        public enum UpgradeState
        {
            eNone = -1,
            eInit = 0,
            eWaitDownload = 2,
            eDownloading = 3,
            eWaitUpgrade = 4,
            eUpgrading = 5,
            eUpgradFinish = 6
        }

        private const string TAG = "log_ver1.0";

        /// <summary>
        /// Chosen in Awake from the simulator flag. Its IsConnect result gates OnClickUpgrade and
        /// the polling loop in StartUpgrade.
        /// </summary>
        private Base.CONTROL.IControl mControl;

        private string mToken = "";

        private string mNickName = "";

        private static string sLoadconfigapi = "loadconfig/geturl";

        private static string sProductid = "xw607";

        private BRIRERELFirmwareUpgradeController mFirmwareUpgradeController;

        /// <summary>
        /// Root of the local cache, set in Awake. Each version gets a subfolder named after its
        /// product_version, holding &lt;version&gt;.cfg.sig and the module files. The version list
        /// itself is stored at the root as localverlist.verlist.
        /// </summary>
        private static string FirmwareUpgradeDirectory;

        private static string sServerKey = "YOUR_SERVER_KEY";

        /// <summary>
        /// Modules of mLowVersion whose files are not on disk yet. UpdateNeedDowload rebuilds this
        /// list, and mudulesigComplete shrinks it as downloads finish. Once it and
        /// mHighNeedDownModulList are both empty, the state moves to eWaitUpgrade.
        /// </summary>
        private List<FirmwareModule> mLowNeedDownModulList = new List<FirmwareModule>();

        /// <summary>
        /// Same as the low list but for mHighVersion. UpdateNeedDowload empties it when
        /// mTwoVersionExchange is off, because only the low version is ever installed then.
        /// </summary>
        private List<FirmwareModule> mHighNeedDownModulList = new List<FirmwareModule>();

        /// <summary>
        /// When set, the first result other than 1 or -100 moves the state to eUpgradFinish and
        /// writes the summary.
        /// </summary>
        public bool mFaildExit;

        /// <summary>
        /// When set, StartUpgrade alternates between the two versions and one round counts as two
        /// upgrades. When clear, every upgrade installs mLowVersion.
        /// </summary>
        public bool mTwoVersionExchange;

        private long mStartTrasTime;

        private long mStartUpTime;

        /// <summary>
        /// Target number of rounds. With exchange on and a value of 10, the test stops once
        /// mUpgradeNum reaches 20.
        /// </summary>
        public int mRepeatNum = 10;

        /// <summary>
        /// Count of results that were neither 1 (success) nor -100. This includes the 0 that Update
        /// injects on timeout.
        /// </summary>
        public int mFaildNum;

        public int mSuccessNum;

        /// <summary>
        /// Count of -100 results, which WaitForUpgradeStatus raises after a failed transfer.
        /// </summary>
        public int mTransporFaildNum;

        /// <summary>
        /// Upgrades counted by OnUpgradeStatus. OnClickUpgrade resets it together with the success
        /// and failure counts.
        /// </summary>
        public int mUpgradeNum;

        private UpgradeState mupgradestate = UpgradeState.eNone;

        /// <summary>
        /// Set from the device config event. StartUpgrade compares it with mLowVersion to choose
        /// the next target.
        /// </summary>
        public string mDeviceVersion = "00.00.00";

        public bool mSelectVersion;

        /// <summary>
        /// Filled by ParseVersionList, in the order the server returned. InitVersionListUI takes
        /// the last two entries as the low and high pair.
        /// </summary>
        public List<VersionFile> mVersionFileList = new List<VersionFile>();

        public string mLowVersion = "0.0.0";

        public string mHighVersion = "0.0.0";

        /// <summary>
        /// File-name suffixes that StartTar leaves out of the archive.
        /// </summary>
        private static string[] exts = new string[2] { ".DS_Store", ".meta" };

        public System.Action<UpgradeState> StateChangeCallback;

        public System.Action<int> LogCallBack;

        /// <summary>
        /// Every assignment, including one that keeps the same value, invokes StateChangeCallback.
        /// Code that writes mupgradestate directly skips the callback.
        /// </summary>
        public UpgradeState mUpgradeState
        {
            get
            {
                return mupgradestate;
            }
            set
            {
                mupgradestate = value;
                if (StateChangeCallback != null)
                {
                    StateChangeCallback(mupgradestate);
                }
            }
        }

        /// <summary>
        /// Timer started after a failed transfer. OnUpgradeStatus stops it, so a real result
        /// cancels the synthetic -100.
        /// </summary>
        private Coroutine mWaitForUpgradeStatus;

        /// <summary>
        /// Set by OnUploadStatus when the transfer fails. OnGetLogCallback reads and clears it to
        /// decide whether to start the 300-second fallback.
        /// </summary>
        private bool isTransFaild = false;

        /// <summary>
        /// Handle kept so that a new run or the next cycle can stop a pending StartUpgrade before
        /// starting another one.
        /// </summary>
        private Coroutine mStartUpgrade;

        public string mCurrentUpVersion = "";

        private Coroutine mDownLoadCorotine;

        /// <summary>
        /// Registers all event handlers and sends the two request events right after, so that the
        /// replies find their handlers already in place. It ends by entering eInit and starting the
        /// server check.
        /// </summary>
        private void Awake()
        {
            if (BRIREREL.ProductIdentifyManager.defaultManager().ProductType == BRIREREL.BRIRERELProductType.P20_EDU)
            {
                sProductid = "xw607edu";
            }
            else
            {
                sProductid = "xw607";
            }
            // Keeps the tool alive across scene loads, so a long test survives scene changes.
            DontDestroyOnLoad(gameObject);
            FirmwareUpgradeDirectory = COMMON.Common.DataPath + "TestFirewareUpgrade/";
            mControl = ControllerFactory.GetControl((ConnectMode)(COMMON.GlobeValue.IsSimulator ? 2 : 1));
            mFirmwareUpgradeController = BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.FirmwareUpgrade;
            // Device log results are routed to OnGetLogCallback, which may start the
            // transfer-failure timer.
            mFirmwareUpgradeController.AddBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback(OnGetLogCallback);
            COMMON.EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobomasterConnection);
            COMMON.EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);
            COMMON.EventMachine.Register(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
            COMMON.EventMachine.SendEvent(FUEventID.Event_GetDeviceCfg);
            COMMON.EventMachine.Register(FUEventID.Event_NetChange, OnNetChange);
            COMMON.EventMachine.Register(FUEventID.Event_UploadStatus, OnUploadStatus);
            COMMON.EventMachine.Register(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);

            COMMON.EventMachine.Register(RMConnectionEvent.WiFiSSIDChange, OnWifiSSIDChangeMethod);

            // The error callback goes to the shared download tool rather than to a single handler.
            // It therefore fires for any failed module download.
            FirmwareDownlaodFileTestTool._Instance.RegisteCompleteBack(sigDownError);
            mToken = Singleton<AccountManager>.Instance.SignProfileModel.token;
            mNickName = Singleton<AccountManager>.Instance.SignProfileModel.email;
            // Empty credentials are replaced with fixed defaults so that the signature strings and
            // form fields never hold empty values.
            if (string.IsNullOrEmpty(mToken))
            {
                mToken = "11";
            }
            if (string.IsNullOrEmpty(mNickName))
            {
                mNickName = "test";
            }

            mUpgradeState = UpgradeState.eInit;
            StartCoroutine(TestServerConect());
        }

        /// <summary>
        /// Undoes the event and log-callback registrations from Awake and closes the report file,
        /// if one is open.
        /// </summary>
        private void OnDestroy()
        {
            COMMON.EventMachine.Unregister(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
            COMMON.EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobomasterConnection);
            COMMON.EventMachine.Unregister(FUEventID.Event_NetChange, OnNetChange);
            COMMON.EventMachine.Unregister(FUEventID.Event_UploadStatus, OnUploadStatus);
            COMMON.EventMachine.Unregister(FUEventID.Event_UpgradeStatus, OnUpgradeStatus);
            COMMON.EventMachine.Unregister(RMConnectionEvent.WiFiSSIDChange, OnWifiSSIDChangeMethod);

            mFirmwareUpgradeController.RemoveBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback();
            CloseDataFile();
        }

        /// <summary>
        /// Every log result is written to the report and passed to LogCallBack. While upgrading
        /// after a failed transfer, it also restarts the 300-second timer that will report -100.
        /// </summary>
        private void OnGetLogCallback(int status)
        {
            AddTestData(string.Format("拉取固件Log返回:{0}\n", status));
            if (LogCallBack != null)
            {
                LogCallBack(status);
            }

            if (mupgradestate == UpgradeState.eUpgrading)
            {
                if (isTransFaild == true)
                {
                    isTransFaild = false;
                    if (mWaitForUpgradeStatus != null)
                    {
                        StopCoroutine(mWaitForUpgradeStatus);
                    }
                    mWaitForUpgradeStatus = StartCoroutine(WaitForUpgradeStatus());
                }
            }
        }

        /// <summary>
        /// Fallback for a device that never reports an upgrade status after a failed transfer.
        /// After 300 seconds it feeds -100 into OnUpgradeStatus, which counts it as a transport
        /// failure.
        /// </summary>
        private IEnumerator WaitForUpgradeStatus()
        {
            yield return new WaitForSeconds(300);
            OnUpgradeStatus(-100);
        }
        /// <summary>
        /// Reachability probe for the firmware server. The signature is the lower-case MD5 of the
        /// form values, taken in the order the dictionary enumerates them, followed by sServerKey.
        /// </summary>
        private IEnumerator TestServerConect()
        {
            Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
            dictionaryInfo.Add("time", UserCenterManager.GetTimeStamp());
            dictionaryInfo.Add("os", "android");
            dictionaryInfo.Add("version", Application.version);
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> dictionaryItem in dictionaryInfo)
            {
                builder.Append(dictionaryItem.Value);
            }
            builder.Append(sServerKey);
            dictionaryInfo.Add("signature", GetSignature(builder.ToString()));

            string server_url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.FirmwareAddress, NetworkConst.isDebug);
            UnityWebRequest request = UnityWebRequest.Post(server_url, dictionaryInfo);
            request.timeout = 30;
            request.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return request.SendWebRequest();
            // Only a network error counts as failure. An HTTP error status still counts as
            // reaching the server, and the flow goes on to the online path.
            if (!request.isNetworkError)
            {
                Debuger.Log(TAG, "请求成功：code:" + request.responseCode + " data:" + request.downloadHandler.text);
            }
            else
            {
                Debuger.Log(TAG, "请求失败：code:" + request.responseCode + " error:" + request.error);
            }
            GoToGetVersionList(!request.isNetworkError);
        }

        /// <summary>
        /// Online, it fetches the list from the server. Offline, it reuses localverlist.verlist and
        /// builds the UI only if every listed version's .cfg.sig is already cached; if any one is
        /// missing, the state stays at eInit.
        /// </summary>
        private void GoToGetVersionList(bool connectServer)
        {
            if (connectServer)
            {
                StartCoroutine(GetVersionList());
            }
            else
            {
                if (File.Exists(FirmwareUpgradeDirectory + "localverlist.verlist"))
                {
                    StreamReader reader = new StreamReader(new FileStream(FirmwareUpgradeDirectory + "localverlist.verlist", FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding("utf-8"));
                    ParseVersionList(reader.ReadToEnd());
                    bool allExsit = true;
                    for (int index = 0; index < mVersionFileList.Count; index++)
                    {
                        StringBuilder cfgpathbuilder = new StringBuilder();
                        cfgpathbuilder.Append(FirmwareUpgradeDirectory);
                        cfgpathbuilder.Append(mVersionFileList[index].product_version);
                        cfgpathbuilder.Append("/");
                        cfgpathbuilder.Append(mVersionFileList[index].product_version);
                        cfgpathbuilder.Append(".cfg.sig");
                        if (!File.Exists(cfgpathbuilder.ToString()))
                        {
                            allExsit = false;
                        }
                    }
                    if (allExsit)
                    {
                        InitVersionListUI();
                    }
                }
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
            // Safety timeout: 30f * 60f is 1800 seconds since the current upgrade started. A stuck
            // upgrade is reported as result 0, which counts as a failure. mStartTime is then reset
            // so the timeout does not fire again on the next frame.
            if (Time.realtimeSinceStartup - mStartTime > 30f * 60f)
            {
                if (mupgradestate == UpgradeState.eUpgrading)
                {
                    AddTestData(string.Format("升级超时:{0}\n", Time.realtimeSinceStartup - mStartTime));

                    isTransFaild = false;
                    OnUpgradeStatus(0);
                    mStartTime = Time.realtimeSinceStartup;
                }
            }
        }

        /// <summary>
        /// A Wi-Fi change retries the server check, but only while still in eInit. This avoids
        /// restarting the flow in the middle of a test.
        /// </summary>
        protected void OnWifiSSIDChangeMethod(params object[] args)
        {
            if (mUpgradeState == UpgradeState.eInit)
            {
                StartCoroutine(TestServerConect());
            }
        }

        private void OnRobomasterConnection(params object[] args)
        {
            bool connection = mControl.IsConnect();
        }

        /// <summary>
        /// args[0] is the check result and args[1] the version string on success. On failure the
        /// version becomes "00.00.00" when a device is connected and "N/A" otherwise. Neither value
        /// can match a real mLowVersion, so StartUpgrade then targets mLowVersion unless
        /// mLowVersion itself holds that text.
        /// </summary>
        private void OnGetDeviceCfgEvent(params object[] args)
        {
            if ((CheckingState)args[0] != CheckingState.CheckSuccece)
            {
                if (ControllerFactory.GetControl((ConnectMode)(COMMON.GlobeValue.IsSimulator ? 2 : 1)).IsConnect() == true)
                {
                    mDeviceVersion = "00.00.00";
                }
                else
                {
                    mDeviceVersion = "N/A";
                }
                return;
            }
            string lTransmittedVersion = (string)args[1];
            mDeviceVersion = lTransmittedVersion;
        }

        /// <summary>
        /// args[0] is the transfer status, and 0 means success. The transfer end time set here is
        /// also the start point for the upgrade time in OnUpgradeStatus.
        /// </summary>
        private void OnUploadStatus(params object[] args)
        {
            int stasus = (int)args[0];
            mTransendtime = Time.realtimeSinceStartup;
            AddTestData(string.Format("传输固件耗时:{0} 传输状态:{1}:{2}\n", mTransendtime - mStartTime, stasus == 0 ? "成功" : "失败", stasus));
            // A failed transfer marks isTransFaild and requests the device log. The log reply then
            // starts WaitForUpgradeStatus through OnGetLogCallback.
            if (stasus != 0)
            {
                isTransFaild = true;
                OnDownDeviceLog();
                return;
            }
            isTransFaild = false;
        }


        /// <summary>
        /// Set by StartUpgrade once a tar has been started and cleared by the first status that
        /// follows. Only one result is counted per upgrade, whether it comes from the device, the
        /// Update timeout or the -100 timer.
        /// </summary>
        private bool mIsStartUpgrading = false;
        /// <summary>
        /// Handles the device's upgrade-status event and is also called directly with 0 (timeout)
        /// or -100 (transfer failure). args[0] must be an int, and 1 means success.
        /// </summary>
        private void OnUpgradeStatus(params object[] args)
        {
            if (mIsStartUpgrading == false)
            {
                return;
            }
            mIsStartUpgrading = false;
            if (mWaitForUpgradeStatus != null)
            {
                StopCoroutine(mWaitForUpgradeStatus);
            }

            // Results that arrive after the test has finished or been stopped are dropped here.
            // The guard flag has already been cleared by then.
            if (mUpgradeState != UpgradeState.eUpgrading)
            {
                return;
            }
            // The state does not change here; the assignment only raises StateChangeCallback again
            // so that listeners see a finished cycle.
            mUpgradeState = UpgradeState.eUpgrading;

            mUpgradeNum++;

            mUpgradeendtime = Time.realtimeSinceStartup;
            AddTestData(string.Format("升级固件耗时:{0}\n", mUpgradeendtime - mTransendtime));
            AddTestData(string.Format("升级总耗时耗时:{0}\n", mUpgradeendtime - mStartTime));
            int result = (int)args[0];
            AddTestData(string.Format("升级结果:{0}\n", result == 1 ? "成功" : "失败"));
            AddTestData(string.Format("结束升级的时间{0}-{1}-{2}-{3}_{4}_{5}_{6}", DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour + 8, DateTime.UtcNow.Minute, DateTime.UtcNow.Second, DateTime.UtcNow.Millisecond));
            AddTestData("---------------------------------------------------------\n");

            if (result == 1)
            {
                mSuccessNum++;
            }
            else if (result == -100)
            {
                mTransporFaildNum++;
            }
            else
            {
                mFaildNum++;
                if (mFaildExit)
                {
                    mUpgradeState = UpgradeState.eUpgradFinish;
                    AddTestData("测试失败中止");
                    FinisData();
                }
            }
            // Rounds completed. With exchange on, 7 upgrades give 3 rounds because of integer
            // division.
            int lRepeatNum = -1;
            if (mTwoVersionExchange)
            {
                lRepeatNum = mUpgradeNum / 2;
            }
            else
            {
                lRepeatNum = mUpgradeNum;
            }

            if (lRepeatNum >= mRepeatNum)
            {
                mUpgradeState = UpgradeState.eUpgradFinish;
                FinisData();
                return;
            }
            // If the test is still running, the next upgrade is scheduled 10 seconds later,
            // replacing any pending StartUpgrade.
            if (mupgradestate == UpgradeState.eUpgrading)
            {
                mUpgradeState = UpgradeState.eUpgrading;
                if (mStartUpgrade != null)
                {
                    StopCoroutine(mStartUpgrade);
                }
                mStartUpgrade = StartCoroutine(StartUpgrade(10));
            }
        }

        /// <summary>
        /// Writes the totals, closes the report (later AddTestData calls do nothing), and requests
        /// the device log.
        /// </summary>
        private void FinisData()
        {
            AddTestData("---------------------------------------------------------");
            AddTestData(string.Format("循环升级次数:{0}\n", mTwoVersionExchange ? mUpgradeNum / 2 : mUpgradeNum));
            AddTestData(string.Format("升级总次数:{0}\n", mUpgradeNum));
            AddTestData(string.Format("升级成功次数:{0}\n", mSuccessNum));
            AddTestData(string.Format("升级失败次数:{0}\n", mFaildNum));
            AddTestData(string.Format("升级传输失败次数:{0}\n", mTransporFaildNum));
            CloseDataFile();
            OnDownDeviceLog();
        }

        /// <summary>
        /// Needs a logged-in account and returns quietly otherwise. The signature is MD5 over
        /// sServerKey, the product id and the token, in that order.
        /// </summary>
        private IEnumerator GetVersionList()
        {
            if (!Singleton<AccountManager>.Instance.isLogin) yield break;
            Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
            dictionaryInfo.Add("product_id", sProductid);
            StringBuilder builder = new StringBuilder();
            builder.Append(sServerKey);
            builder.Append(sProductid);
            builder.Append(mToken);
            dictionaryInfo.Add("signature", GetSignature(builder.ToString()));
            dictionaryInfo.Add("token", mToken);
            dictionaryInfo.Add("account", mNickName);
            dictionaryInfo.Add("lan", "zh_cn");
            UnityWebRequest request = UnityWebRequest.Post(BRIRERELServerURLManager.Redirect("https://firmware-service.example/getfile/getallfile?need_upgrade_app=1"), dictionaryInfo);
            request.timeout = 30;
            request.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return request.SendWebRequest();
            if (!request.isNetworkError)
            {
                Debuger.Log(TAG, "请求成功：code:" + request.responseCode + " data:" + request.downloadHandler.text);
                if (!Directory.Exists(FirmwareUpgradeDirectory))
                {
                    Directory.CreateDirectory(FirmwareUpgradeDirectory);
                }
                // The raw response is cached before it is parsed. This lets GoToGetVersionList
                // reuse the cache offline, even when parsing fails here.
                Stream stream = new FileStream(FirmwareUpgradeDirectory + "localverlist.verlist", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                stream.Write(request.downloadHandler.data, 0, request.downloadHandler.data.Length);
                stream.Close();

                if (!ParseVersionList(request.downloadHandler.text))
                {
                    Debuger.Log(TAG, "解析版本文件出错");
                    yield break;
                }

                // Waits for every .cfg.sig download before returning, so GetSetverCFG is the step
                // that finally calls InitVersionListUI.
                yield return StartCoroutine(GetSetverCFG());
            }
            else
            {
                Debuger.Log(TAG, "请求失败：code:" + request.responseCode + " error:" + request.error);
                yield break;
            }
        }

        /// <summary>
        /// Downloads each listed version's config to &lt;version&gt;/&lt;version&gt;.cfg.sig,
        /// creating the folder if needed. The signature also includes the version. The first
        /// network error stops the loop, and the version UI is then not initialised.
        /// </summary>
        private IEnumerator GetSetverCFG()
        {
            for (int index = 0; index < mVersionFileList.Count; index++)
            {
                StringBuilder cfgpathbuilder = new StringBuilder();
                cfgpathbuilder.Append(FirmwareUpgradeDirectory);
                cfgpathbuilder.Append(mVersionFileList[index].product_version);
                cfgpathbuilder.Append("/");
                cfgpathbuilder.Append(mVersionFileList[index].product_version);
                cfgpathbuilder.Append(".cfg.sig");
                string dir = Path.GetDirectoryName(cfgpathbuilder.ToString());
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
                dictionaryInfo.Add("product_id", sProductid);
                dictionaryInfo.Add("product_version", mVersionFileList[index].product_version);
                StringBuilder builder = new StringBuilder();
                builder.Append(sServerKey);
                builder.Append(sProductid);
                builder.Append(mVersionFileList[index].product_version);
                builder.Append(mToken);
                dictionaryInfo.Add("signature", GetSignature(builder.ToString()));
                dictionaryInfo.Add("token", mToken);
                dictionaryInfo.Add("account", mNickName);
                UnityWebRequest request = UnityWebRequest.Post(BRIRERELServerURLManager.Redirect("https://firmware-service.example/getfile/download"), dictionaryInfo);
                request.timeout = 30;
                yield return request.SendWebRequest();
                if (!request.isNetworkError)
                {
                    Stream stream = new FileStream(cfgpathbuilder.ToString(), FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    stream.Write(request.downloadHandler.data, 0, request.downloadHandler.data.Length);
                    stream.Close();
                }
                else
                {
                    yield break;
                }
            }
            InitVersionListUI();
        }

        /// <summary>
        /// Lower-case hex MD5 of the given string, used for every request signature in this class.
        /// </summary>
        private string GetSignature(string info)
        {
            return FilesHelper.md5(info).ToLower();
        }

        /// <summary>
        /// Expects a JSON array of objects and clears the list first. An entry is added before its
        /// element is type-checked, so a non-object element leaves an empty VersionFile behind and
        /// the method returns false. A missing key leaves that field at its default, and
        /// release_note is kept only if it is an object.
        /// </summary>
        private bool ParseVersionList(string json)
        {
            if (string.IsNullOrEmpty(json))
                return false;
            mVersionFileList.Clear();
            List<object> objs = Json.Deserialize(json) as List<object>;
            if (objs == null)
                return false;
            for (int i = 0; i < objs.Count; ++i)
            {
                VersionFile versionFile = new VersionFile();
                mVersionFileList.Add(versionFile);
                Dictionary<string, object> dic = objs[i] as Dictionary<string, object>;
                if (dic == null)
                    return false;
                object obj = null;
                dic.TryGetValue("product_version", out obj);
                if (obj != null)
                {
                    versionFile.product_version = obj.ToString();
                }
                obj = null;
                dic.TryGetValue("flow", out obj);
                if (obj != null)
                {
                    versionFile.flow = obj.ToString();
                }
                obj = null;
                dic.TryGetValue("released_time", out obj);
                if (obj != null)
                {
                    versionFile.released_time = obj.ToString();
                }
                obj = null;
                dic.TryGetValue("release_note", out obj);
                if (obj != null)
                {
                    versionFile.release_note = obj as Dictionary<string, object>;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a .cfg.sig file. Everything before the opening tag is dropped and trailing NUL
        /// characters are trimmed. The tag must appear after index 0; a tag at the very start is
        /// rejected.
        /// </summary>
        private bool ParserCFGByContent(string content, ref FirmwareRelease pCfgRelease)
        {
            if (pCfgRelease == null)
            {
                pCfgRelease = new FirmwareRelease();
            }
            int xmlstart = content.IndexOf("<brirerel>");
            if (xmlstart <= 0)
            {
                Debuger.Log(TAG, "CFG 文件错误");
                return false;
            }
            content = content.Substring(xmlstart).Trim('\0');
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(content);
            // The release is taken from fixed child positions: the first child of the root carries
            // the device id, and the first grandchild of that node is the release element. A
            // missing attribute throws, because its Value is read on null.
            XmlNode nodeBRIREREL = xdoc.FirstChild.FirstChild;
            if (nodeBRIREREL != null)
            {
                pCfgRelease.deviceid = nodeBRIREREL.Attributes["id"].Value;
                XmlNode nodeFirwareRelease = nodeBRIREREL.FirstChild.FirstChild;
                if (nodeFirwareRelease != null)
                {
                    pCfgRelease.version = nodeFirwareRelease.Attributes["version"].Value;
                    pCfgRelease.antirollback = nodeFirwareRelease.Attributes["antirollback"].Value;
                    pCfgRelease.antirollback_ext = nodeFirwareRelease.Attributes["antirollback_ext"].Value;
                    pCfgRelease.enforce_ext = nodeFirwareRelease.Attributes["enforce_ext"].Value;
                    pCfgRelease.enforce_time = nodeFirwareRelease.Attributes["enforce_time"].Value;
                    pCfgRelease.from = nodeFirwareRelease.Attributes["from"].Value;
                    pCfgRelease.expire = nodeFirwareRelease.Attributes["expire"].Value;
                    pCfgRelease.mModuleList = new List<FirmwareModule>();

                    // Each child of the release element describes one module. If size does not
                    // parse it stays 0, and the node's inner text gives the module's file name.
                    foreach (XmlNode node in nodeFirwareRelease.ChildNodes)
                    {
                        FirmwareModule module = new FirmwareModule();
                        module.id = node.Attributes["id"].Value;
                        module.version = node.Attributes["version"].Value;
                        module.type = node.Attributes["type"].Value;
                        module.group = node.Attributes["group"].Value;
                        int size = 0;
                        int.TryParse(node.Attributes["size"].Value, out size);
                        module.size = size;
                        module.md5 = node.Attributes["md5"].Value;
                        // Module paths are placed under the release's own version folder. For
                        // version "01.02.03" and inner text "a.bin", the path is
                        // FirmwareUpgradeDirectory + "01.02.03/a.bin".
                        StringBuilder sizNodeBuilder = new StringBuilder();
                        sizNodeBuilder.Append(FirmwareUpgradeDirectory);
                        sizNodeBuilder.Append(pCfgRelease.version);
                        sizNodeBuilder.Append("/");
                        sizNodeBuilder.Append(node.InnerText);
                        module.filename = sizNodeBuilder.ToString();
                        pCfgRelease.mModuleList.Add(module);
                    }
                }
                else
                {
                    Debuger.Log(TAG, "解析CFG文件错误");
                    return false;
                }
            }
            else
            {
                Debuger.Log(TAG, "解析CFG文件错误");
                return false;
            }
            return true;
        }

        private void OnNetChange(params object[] args)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debuger.Log(TAG, "网络断开");
                return;
            }
            Debuger.Log(TAG, "网络连接");
        }

        /// <summary>
        /// Rebuilds both download lists from the cached configs. If either config file is missing,
        /// it returns without touching the state. A module whose file already exists is skipped,
        /// and so is one with an empty path.
        /// </summary>
        private void UpdateNeedDowload()
        {
            mLowNeedDownModulList.Clear();
            mHighNeedDownModulList.Clear();
            FirmwareRelease lowRelease = new FirmwareRelease();
            FirmwareRelease highRelease = new FirmwareRelease();
            if (File.Exists(FirmwareUpgradeDirectory + mLowVersion + "/" + mLowVersion + ".cfg.sig"))
            {
                StreamReader reader = new StreamReader(new FileStream(FirmwareUpgradeDirectory + mLowVersion + "/" + mLowVersion + ".cfg.sig", FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding("utf-8"));
                ParserCFGByContent(reader.ReadToEnd(), ref lowRelease);
            }
            else
            {
                return;
            }
            if (File.Exists(FirmwareUpgradeDirectory + mHighVersion + "/" + mHighVersion + ".cfg.sig"))
            {
                StreamReader reader1 = new StreamReader(new FileStream(FirmwareUpgradeDirectory + mHighVersion + "/" + mHighVersion + ".cfg.sig", FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding("utf-8"));
                ParserCFGByContent(reader1.ReadToEnd(), ref highRelease);
            }
            else
            {
                return;
            }

            foreach (FirmwareModule item in lowRelease.mModuleList)
            {
                if (string.IsNullOrEmpty(item.filename))
                {
                    continue;
                }
                if (!File.Exists(item.filename))
                {
                    mLowNeedDownModulList.Add(item);
                }
            }

            foreach (FirmwareModule item in highRelease.mModuleList)
            {
                if (string.IsNullOrEmpty(item.filename))
                {
                    continue;
                }
                if (!File.Exists(item.filename))
                {
                    mHighNeedDownModulList.Add(item);
                }
            }

            if (!mTwoVersionExchange)
            {
                mHighNeedDownModulList.Clear();
            }

            // Any missing module leaves the tool waiting for a download; otherwise it can upgrade
            // straight away.
            if (mLowNeedDownModulList.Count + mHighNeedDownModulList.Count > 0)
            {
                mUpgradeState = UpgradeState.eWaitDownload;
            }
            else
            {
                mUpgradeState = UpgradeState.eWaitUpgrade;
            }
        }


        /// <summary>
        /// Packs every file in the current target's folder, except those CanCopy rejects, into
        /// &lt;version&gt;.tar, using the bare file name as the entry name. It yields one frame per
        /// entry and then hands the tar path to the firmware controller to start the upgrade.
        /// </summary>
        private IEnumerator StartTar()
        {
            StringBuilder tarzBuilder = new StringBuilder();
            tarzBuilder.Append(FirmwareUpgradeDirectory);
            tarzBuilder.Append(mCurrentUpVersion);
            tarzBuilder.Append(".tar");
            StringBuilder dir = new StringBuilder();
            dir.Append(FirmwareUpgradeDirectory);
            dir.Append(mCurrentUpVersion);
            dir.Append("/");
            Stream outStream = File.Create(tarzBuilder.ToString());
            // A blocking factor of 20 is passed to SharpZipLib. Closing the archive writes the tar
            // trailer before the stream is closed.
            using (TarArchive archive = TarArchive.CreateOutputTarArchive(outStream, 20))
            {
                System.IO.DirectoryInfo tarDirInfo = new DirectoryInfo(dir.ToString());
                foreach (var item in tarDirInfo.GetFiles())
                {
                    string itmename = item.Name;
                    if (CanCopy(itmename))
                    {
                        TarEntry tarEntry = TarEntry.CreateEntryFromFile(item.FullName);
                        tarEntry.Name = itmename;
                        archive.WriteEntry(tarEntry, false);
                        yield return new WaitForEndOfFrame();
                    }
                }
                archive.Close();
            }
            outStream.Close();
            mFirmwareUpgradeController.SendStartFirmwarmUpgrade(tarzBuilder.ToString());
            yield break;
        }

        /// <summary>
        /// Rejects names ending with any suffix in exts, and accepts everything else, including an
        /// empty name.
        /// </summary>
        private static bool CanCopy(string filename)
        {
            foreach (string ext in exts)
            {
                if (filename.EndsWith(ext))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the last two listed versions as low and high. With ["A","B","C"] that gives low
        /// "B" and high "C", and a single entry fills both. An empty list keeps the previous
        /// values, and the method then rebuilds the download lists.
        /// </summary>
        private void InitVersionListUI()
        {
            List<string> versionList = new List<string>();
            for (int index = 0; index < mVersionFileList.Count; index++)
            {
                versionList.Add(mVersionFileList[index].product_version);
            }
            if (versionList.Count >= 2)
            {
                mLowVersion = versionList[versionList.Count - 2];
                mHighVersion = versionList[versionList.Count - 1];
            }
            else if (versionList.Count >= 1)
            {
                mLowVersion = versionList[versionList.Count - 1];
                mHighVersion = versionList[versionList.Count - 1];
            }
            UpdateNeedDowload();
        }

        /// <summary>
        /// Marks that a version was chosen and recomputes what must be downloaded for the new pair.
        /// </summary>
        public void OnChangeVersion()
        {
            mSelectVersion = true;
            UpdateNeedDowload();
        }

        /// <summary>
        /// Restarts the download coroutine and moves to eDownloading. The coroutine yields one
        /// frame first, so the state is set before any download is started.
        /// </summary>
        public void OnClickDowload()
        {
            if (mDownLoadCorotine != null)
            {
                StopCoroutine(mDownLoadCorotine);
            }
            mDownLoadCorotine = StartCoroutine(IDownLoad());
            mUpgradeState = UpgradeState.eDownloading;
        }

        /// <summary>
        /// Starts one download per missing module, first for the low version and then for the high
        /// one. The lists are copied first because mudulesigComplete removes items from the member
        /// lists.
        /// </summary>
        private IEnumerator IDownLoad()
        {
            yield return null;
            List<FirmwareModule> lLowNeedDownloadMouldeList = new List<FirmwareModule>();
            lLowNeedDownloadMouldeList.AddRange(mLowNeedDownModulList);
            foreach (FirmwareModule item in lLowNeedDownloadMouldeList)
            {
                Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
                StringBuilder builder = new StringBuilder();
                builder.Append(sServerKey);
                builder.Append(sProductid);
                builder.Append(mLowVersion);
                builder.Append(item.id);
                builder.Append(item.version);
                builder.Append(mToken);
                dictionaryInfo.Add("signature", GetSignature(builder.ToString()));
                dictionaryInfo.Add("product_id", sProductid);
                dictionaryInfo.Add("product_version", mLowVersion);
                dictionaryInfo.Add("module_id", item.id);
                dictionaryInfo.Add("module_version", item.version);
                // The server only receives the last path segment. For ".../01.02.03/a.bin" that is
                // "a.bin", and backslashes are normalised before the split.
                string filename = item.filename.Replace('\\', '/');
                filename = filename.Substring(filename.LastIndexOf('/') + 1);
                dictionaryInfo.Add("filename", filename);
                dictionaryInfo.Add("token", mToken);
                dictionaryInfo.Add("account", mNickName);
                FirmwareDownloadFileHandler handler = FirmwareDownlaodFileTestTool._Instance.StartDownload(BRIRERELServerURLManager.Redirect("https://firmware-service.example/getfile/firmware"), item.filename, dictionaryInfo);
                // If no handler is returned, no completion callback is registered, so the module
                // stays in the list and the state cannot reach eWaitUpgrade.
                if (handler != null)
                {
                    handler.RegisteProgressBack(Progress1);
                    handler.RegisteReceiveTotalLengthBack(Total);
                    handler.RegisteCompleteBack(mudulesigComplete);
                    handler.RegisteReceiveLength(ReceiveData);
                }
            }
            List<FirmwareModule> lHightNeedDownloadMouldeList = new List<FirmwareModule>();
            lHightNeedDownloadMouldeList.AddRange(mHighNeedDownModulList);
            foreach (FirmwareModule item in lHightNeedDownloadMouldeList)
            {
                Dictionary<string, string> dictionaryInfo = new Dictionary<string, string>();
                StringBuilder builder = new StringBuilder();
                builder.Append(sServerKey);
                builder.Append(sProductid);
                builder.Append(mHighVersion);
                builder.Append(item.id);
                builder.Append(item.version);
                builder.Append(mToken);
                dictionaryInfo.Add("signature", GetSignature(builder.ToString()));
                dictionaryInfo.Add("product_id", sProductid);
                dictionaryInfo.Add("product_version", mHighVersion);
                dictionaryInfo.Add("module_id", item.id);
                dictionaryInfo.Add("module_version", item.version);
                string filename = item.filename.Replace('\\', '/');
                filename = filename.Substring(filename.LastIndexOf('/') + 1);
                dictionaryInfo.Add("filename", filename);
                dictionaryInfo.Add("token", mToken);
                dictionaryInfo.Add("account", mNickName);
                FirmwareDownloadFileHandler handler = FirmwareDownlaodFileTestTool._Instance.StartDownload(BRIRERELServerURLManager.Redirect("https://firmware-service.example/getfile/firmware"), item.filename, dictionaryInfo);
                if (handler != null)
                {
                    handler.RegisteProgressBack(Progress1);
                    handler.RegisteReceiveTotalLengthBack(Total);
                    handler.RegisteCompleteBack(mudulesigComplete);
                    handler.RegisteReceiveLength(ReceiveData);
                }
            }
        }

        /// <summary>
        /// Callback from the shared downloader when a module download fails. It recomputes the
        /// missing modules and forces eWaitDownload, overriding the state UpdateNeedDowload chose.
        /// </summary>
        private void sigDownError(string Path)
        {
            // Unity's == reports a destroyed component as null. OnDestroy never removes this
            // callback from the shared downloader, so calls after destruction end here.
            if (this == null)
            {
                return;
            }
            UpdateNeedDowload();
            mUpgradeState = UpgradeState.eWaitDownload;
            Debuger.Log(TAG, "固件下载错误,请重新下载");
        }

        /// <summary>
        /// Needs a connected device. It opens a new report and schedules the first upgrade one
        /// second later.
        /// </summary>
        public void OnClickUpgrade()
        {
            if (!mControl.IsConnect())
            {
                Toast.MakeMessage(Languages.GetTextByKey("single_device_not_connect"), ToastSheme.Warning);
                return;
            }
            CreateLogFile();
            AddTestData("开始升级压力测试\n" + string.Format("循环次数:{0}\n升级失败是否退出:{1}\n选择升级的版本:{2} -- {3}\n", mRepeatNum, mFaildExit ? "是" : "否", mLowVersion, mHighVersion));
            AddTestData("-------------------------------------------------------------------------");
            if (mStartUpgrade != null)
            {
                StopCoroutine(mStartUpgrade);
            }
            mStartUpgrade = StartCoroutine(StartUpgrade(1));
            mUpgradeState = UpgradeState.eUpgrading;
            // The counters are reset after StartCoroutine has already run StartUpgrade up to its
            // first wait, which is still before that coroutine reads mUpgradeNum.
            mUpgradeNum = 0;
            mFaildNum = 0;
            mSuccessNum = 0;
        }

        /// <summary>
        /// Asks the device bridge to write its log to a timestamped .tar under UpgradeTest.
        /// </summary>
        public void OnDownDeviceLog()
        {
            string mFilePath = Application.persistentDataPath + string.Format("/UpgradeTest/DeviceLog{0}-{1}-{2}-{3}_{4}_{5}_{6}.tar", DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour + 8, DateTime.UtcNow.Minute, DateTime.UtcNow.Second, DateTime.UtcNow.Millisecond);
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.PrintLog, 12u);
            BRIRERELUnityBridge.Instance().SendEvent(e, mFilePath, 0ul);
        }

        /// <summary>
        /// Waits the given seconds, then polls the connection every 60 seconds. With exchange on, a
        /// device on the low version gets the high one and any other device gets the low one. The
        /// timeout clock and the guard flag are set only after the tar coroutine has started.
        /// </summary>
        private IEnumerator StartUpgrade(int second)
        {
            yield return new WaitForSeconds(second);
            while (!mControl.IsConnect())
            {
                yield return new WaitForSeconds(60);
            }
            if (mDeviceVersion.Equals(mLowVersion))
            {
                mCurrentUpVersion = mHighVersion;
            }
            else
            {
                mCurrentUpVersion = mLowVersion;
            }

            if (!mTwoVersionExchange)
            {
                mCurrentUpVersion = mLowVersion;
            }
            AddTestData(string.Format("第 {0} 升级测试", mUpgradeNum + 1));
            AddTestData(string.Format("小车固件版本:{0}  升级固件版本:{1}", mDeviceVersion, mCurrentUpVersion));
            AddTestData(string.Format("开始升级的时间{0}-{1}-{2}-{3}_{4}_{5}_{6}", DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour + 8, DateTime.UtcNow.Minute, DateTime.UtcNow.Second, DateTime.UtcNow.Millisecond));
            Debuger.Log(TAG, "开始升级到" + mCurrentUpVersion);
            if (mStartTar != null)
            {
                StopCoroutine(mStartTar);
            }
            mStartTar = StartCoroutine(StartTar());
            mStartTime = Time.realtimeSinceStartup;
            mIsStartUpgrading = true;
        }

        /// <summary>
        /// Reads the chosen option's text from a dropdown found by a fixed child path. The path
        /// must match the prefab, or Find returns null.
        /// </summary>
        public void OnChangeLowVersion(int index)
        {
            Dropdown mDropdown = transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            string text = mDropdown.options[index].text;
            mLowVersion = text;
        }

        public void OnChangeHighVersion(int index)
        {
            Dropdown mDropdown = transform.Find("Viewport/Content/FirmwareHighVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            string text = mDropdown.options[index].text;
            mHighVersion = text;
        }

        private void Complete(string path)
        {
            Debuger.Log(TAG, "下载完成，文件路径=>" + path);
        }

        private void Total(int length)
        {
        }

        private void Progress1(float progress)
        {
            Debuger.Log(TAG, "下载进度:" + progress);
        }

        private void ReceiveData(int lenght)
        {
        }

        /// <summary>
        /// A completed download is matched to its module by exact path equality and removed from
        /// both lists. When both lists are empty, the tool is ready to upgrade.
        /// </summary>
        private void mudulesigComplete(string path)
        {
            Debuger.Log(TAG, "下载完成，文件路径=>" + path);
            FirmwareModule item = mLowNeedDownModulList.Find(delegate (FirmwareModule s1)
            {
                return s1.filename == path;
            });
            if (item != null)
            {
                mLowNeedDownModulList.Remove(item);
            }
            item = mHighNeedDownModulList.Find(delegate (FirmwareModule s1)
            {
                return s1.filename == path;
            });
            if (item != null)
            {
                mHighNeedDownModulList.Remove(item);
            }
            if (mLowNeedDownModulList.Count <= 0 && mHighNeedDownModulList.Count <= 0)
            {
                Debuger.Log(TAG, "固件下载完成");
                mUpgradeState = UpgradeState.eWaitUpgrade;
            }
        }

        /// <summary>
        /// Opens a new report named with the current time. Only an IOException is caught; it goes
        /// to the console and leaves the writer null, so reporting is then skipped.
        /// </summary>
        private void  CreateLogFile()
        {
            try
            {
                // GetDirectoryName on a path ending in a separator returns the UpgradeTest folder
                // itself.
                string directory = Path.GetDirectoryName(Application.persistentDataPath + "/UpgradeTest/");
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                mTestDatasw = new StreamWriter(new FileStream(Application.persistentDataPath + string.Format("/UpgradeTest/TestData{0}-{1}-{2}-{3}_{4}_{5}_{6}.txt", DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour + 8, DateTime.UtcNow.Minute, DateTime.UtcNow.Second, DateTime.UtcNow.Millisecond), FileMode.Create));
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Writes one line and flushes at once, so the report is complete up to the last event even
        /// if the app stops.
        /// </summary>
        private void AddTestData(string mLog)
        {
            if (mTestDatasw != null)
            {
                mTestDatasw.WriteLine(mLog);
                mTestDatasw.Flush();
            }
        }

        /// <summary>
        /// Setting the writer to null makes repeated closes harmless and turns later AddTestData
        /// calls into no-ops.
        /// </summary>
        private void CloseDataFile()
        {
            if (mTestDatasw != null)
            {
                mTestDatasw.Close();
                mTestDatasw = null;
            }
        }

        /// <summary>
        /// Report writer for the current run; it is null when no report is open.
        /// </summary>
        private StreamWriter mTestDatasw;
        /// <summary>
        /// Handle that lets StartUpgrade stop a pending tar build before it starts a new one.
        /// </summary>
        private Coroutine mStartTar;
        /// <summary>
        /// Start time of the current upgrade, in realtimeSinceStartup seconds. It is the base for
        /// the total time and for the 30-minute timeout in Update.
        /// </summary>
        private float mStartTime;
        private float mTransendtime;
        private float mUpgradeendtime;
    }
}
