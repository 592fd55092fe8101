/*
 * Tracks per-account growth statistics such as driving mileage and duration, code lines, coding
 * time, and best level and score. It keeps them in local preferences and syncs them with a server
 * through signed HTTP requests. Robot telemetry listeners and the public update methods write two
 * preference entries per type. One is a pending amount keyed by account plus type name; the other
 * is a displayed total with the "_Cache" suffix that mirrors UserGrowthDataDict. While the network
 * is reachable, a coroutine wakes every five seconds, uploads each positive pending amount and
 * restores it on failure. Awake must run before the dictionaries are read, and Start wires the
 * listeners that OnDestroy removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using BRIREREL.Robot.Service;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using Base.AppService;
using Base.CONTROL;
using COMMON;
using BRIREREL;
namespace Module.Account
{
    public class BRIRERELUserGrowthManger : MonoBehaviour
    {   

        #region UserGrowthByServer
        /// <summary>
        /// Current total per type name, filled with 0 for every enum value in Awake, then loaded
        /// from the "_Cache" preferences in Start and overwritten by server replies; replies may
        /// add keys for score types the enum lacks.
        /// </summary>
        private Dictionary<string, long> UserGrowthDataDict;
        /// <summary>
        /// Last known own rank per type name, seeded with 0 for every enum value and updated only
        /// by IGetUserGrowthDataSelfRank.
        /// </summary>
        private Dictionary<string, long> UserGrowthDataSelfRankDict;
        /// <summary>
        /// Whole top-rank replies keyed by the scoreType the server returned; nothing in this class
        /// reads them back.
        /// </summary>
        private Dictionary<string, GetUserGrowthDataTopRankReturnEntity> UserGrowthDataTopRankDict;
        /// <summary>
        /// Seconds the upload loop waits before each pass, so pending amounts are sent at most once
        /// per interval.
        /// </summary>
        const int DelayUpdateSecond = 5;
        /// <summary>
        /// Handle of the running upload loop; null means no loop is running, which lets
        /// OnReachabilityChanged start at most one.
        /// </summary>
        private Coroutine mUploadCoroutine;
        #endregion

        #region RobotUtilization
        /// <summary>
        /// The Robot Drive Mileage last reported by the robot, used to calculate the mileage increase; -1 means the robot is not connected.
        /// </summary>
        private long RobotDriveMileage = -1;
        /// <summary>
        /// The Robot Drive Duration last reported by the robot, used to calculate the driving time increase; -1 means the robot is not connected.
        /// </summary>
        private long RobotDriveDuration = -1;
        /// <summary>
        /// Raised with the raw total on every mileage report, including the first one after a
        /// connect that only sets the baseline.
        /// </summary>
        public event Action<long> OnRobotDriveMileageChange;
        /// <summary>
        /// Raised with the raw total on every driving-time report, including the baseline report
        /// that adds nothing.
        /// </summary>
        public event Action<long> OnRobotDriveDurationChange;

        /// <summary>
        /// True, Robot connected
        /// False, Robot disconnected
        /// </summary>
        private bool isRobotConnect = false;
        /// <summary>
        /// Controller whose listeners are registered in Start and removed in OnDestroy with the
        /// same keys, handlers and owner.
        /// </summary>
        Base.CONTROL.IControl mController;
        #endregion

        /// <summary>
        /// Suffix that separates the displayed-total key from the pending-upload key, which is the
        /// same string without it.
        /// </summary>
        private readonly string CachePrefix = "_Cache";

        #region UnityLife
        /// <summary>
        /// Single instance set by the most recent Awake; it is null until some instance has woken.
        /// </summary>
        private static BRIRERELUserGrowthManger s_BulletinManager;
        /// <summary>
        /// Maps an analytics event id to the Time.fixedTime at which it began; AnalyticToolEventEnd
        /// removes the entry.
        /// </summary>
        private Dictionary<string, float> mEventDict = new Dictionary<string, float>();

        /// <summary>
        /// Returns the instance set in Awake, or null if none has run yet.
        /// </summary>
        public static BRIRERELUserGrowthManger defaultManager()
        {
            return s_BulletinManager;
        }
        private void Awake()
        {
            // The static reference is set before anything else, so other scripts can reach this
            // instance from their own Start.
            s_BulletinManager = this;
            UserGrowthDataDict = new Dictionary<string, long>();
            // One zeroed entry per enum name means later indexer reads for any defined type never
            // throw a missing-key error.
            foreach (UserGrowthDataType eum in Enum.GetValues(typeof(UserGrowthDataType)))
            {
                UserGrowthDataDict.Add(eum.ToString(), 0);
            }
            UserGrowthDataSelfRankDict = new Dictionary<string, long>();
            foreach (UserGrowthDataType eum in Enum.GetValues(typeof(UserGrowthDataType)))
            {
                UserGrowthDataSelfRankDict.Add(eum.ToString(), 0);
            }
            UserGrowthDataTopRankDict = new Dictionary<string, GetUserGrowthDataTopRankReturnEntity>();
        }

        /// <summary>
        /// Runs after every Awake, so the cache load and listener setup see initialised
        /// dictionaries.
        /// </summary>
        void Start()
        {
            //Cache
            LoadFromCache();
            // Robot Connect State changed logic
            mController = ControllerFactory.GetControl((ConnectMode)(GlobeValue.IsSimulator ? 2 : 1));

            // The trailing this is passed to both AddListener and RemoveListener, so each listener
            // is tied to this component.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage,
            OnRobomasterSystemTotalMileage, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime,
               OnRobomasterSystemTotalDrivingTime, this);
            // A successful login triggers a full fetch, so server totals replace the locally
            // cached ones for the new session.
            COMMON.EventMachine.Register(CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnReachabilityChanged;
            // The handler is called once with the current state, because the event only reports
            // later changes; this starts the upload loop when the app launches online.
            OnReachabilityChanged(BRIRERELNetworkManager.DefaultManager().InternetReachable);
        }

        /// <summary>
        /// Each registration from Start is undone here, so a destroyed instance is not called back.
        /// </summary>
        private void OnDestroy()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage,
               OnRobomasterSystemTotalMileage, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime,
               OnRobomasterSystemTotalDrivingTime, this);
            COMMON.EventMachine.Unregister(CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnReachabilityChanged;
        }


        #endregion

        #region UserGrowthCacheLogic
        /// <summary>
        /// Fills the totals from the "_Cache" entries of whichever account is current when this
        /// runs; a type never saved reads as 0.
        /// </summary>
        private void LoadFromCache()
        {
            foreach (UserGrowthDataType type in Enum.GetValues(typeof(UserGrowthDataType)))
            {
                // The key is account + type name + suffix; with no account the prefix is empty, so
                // the key is just type name + "_Cache".
                UserGrowthDataDict[type.ToString()] = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + type.ToString() + CachePrefix, 0);
            }
        }

        /// <summary>
        /// Persists one in-memory total; the long is cast to int because the preference store holds
        /// ints.
        /// </summary>
        private void SaveDataToCache(UserGrowthDataType type)
        {
            BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + type.ToString() + CachePrefix, (int)UserGrowthDataDict[type.ToString()]);
        }

        /// <summary>
        /// Builds the key prefix; a null or empty account becomes "", so data recorded while logged
        /// out shares keys with no account prefix.
        /// </summary>
        private string GetCurrentAccount()
        {
            string account = AccountManager.Instance.GetCurrentAccount();
            if (!string.IsNullOrEmpty(account))
            {
                return account;
            }
            return "";
        }

        #endregion

        #region UserGrowthRobotInfoLogic
        /// <summary>
        /// args[0] must be a bool; any other value makes the cast throw.
        /// </summary>
        private void OnRobotConnect(params object[] args)
        {
            bool status = (bool)args[0];

            // After a disconnect both baselines go back to -1, so the first report after
            // reconnecting only sets a new baseline. Robot counters can restart or jump while
            // disconnected, and those changes are not counted.
            if (status == false)
            {
                RobotDriveMileage = -1;
                RobotDriveDuration = -1;
            }

            isRobotConnect = status;
        }
        /// <summary>
        /// Passes null callbacks; the fetch still updates UserGrowthDataDict from the reply.
        /// </summary>
        private void OnLoginSucess(params object[] args)
        {
            GetUserGrowthData(null,null);
        }

        /// <summary>
        /// Online means a fetch when logged in and an upload loop if none is running. Offline stops
        /// the loop, but pending amounts stay in preferences for the next pass.
        /// </summary>
        void OnReachabilityChanged(bool reachable)
        {
            if (reachable)
            {
                if (AccountManager.Instance.isLogin)
                    GetUserGrowthData(null,null);
                if (mUploadCoroutine == null)
                    mUploadCoroutine = StartCoroutine(IUploadData());
            }
            else
            {
                if (mUploadCoroutine != null)
                {
                    StopCoroutine(mUploadCoroutine);
                    mUploadCoroutine = null;
                }
            }
        }

        #endregion


        #region UserGrowthSync
        /// <summary>
        /// Runs until stopped by OnReachabilityChanged. Each pass waits first, then, only when the
        /// "System"/"MasteryTracker" setting is true, sends each type whose pending amount is
        /// positive as a separate request.
        /// </summary>
        IEnumerator IUploadData()
        {

            while (true)
            {
                yield return new WaitForSeconds(DelayUpdateSecond);
                if(SettingManager.GetValue<bool>("System", "MasteryTracker"))
                    foreach (UserGrowthDataType type in Enum.GetValues(typeof(UserGrowthDataType)))
                    {

                        // The four listed types hold increments, so the server adds them (cover
                        // false). Every other enum value, including MasterRoadCompleteLevel and
                        // ChallengeTargetPracticeScore, falls to default and replaces the stored
                        // score (cover true).
                        bool isCover=false;
                        switch (type)
                        {
                            case UserGrowthDataType.DrivingMileage:
                                 isCover = false;
                                break;
                            case UserGrowthDataType.DrivingDuration:
                                 isCover = false;
                                break;
                            case UserGrowthDataType.WriteCodeLineNumber:
                                 isCover = false;
                                break;
                            case UserGrowthDataType.CodeDuration:
                                 isCover = false;
                                break;
                            default:
                                 isCover = true;
                                break;
                        }
                        // Reads the pending amount from the key without the "_Cache" suffix; 0 or
                        // a negative value is not sent.
                        int CacheData = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + type.ToString(), 0);
                        if (CacheData > 0)
                        {
                            // Zeroing before the request starts lets increments made while it is
                            // in flight gather under the same key, without being counted in this
                            // upload.
                            BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + type.ToString(), 0);
                            UpdateUserGrowthData(
                                type
                                , CacheData
                                , isCover
                                , delegate (UpdateOrGetUserGrowthDataReturnEntity entity)
                                {
                                    // On success the reply totals have already been written into
                                    // UserGrowthDataDict by IUpdateUserGrowthData; this callback
                                    // only logs them.
                                    Debuger.Log("log_ver1.0", "masterboard update data sucess ==>");
                                    for (int i = 0; i < entity.data.Count; i++)
                                    {
                                        Debuger.Log("log_ver1.0", "type:" + entity.data[i].scoreType + ",socore:" + entity.data[i].score);

                                    }
                                    Debuger.Log("log_ver1.0", "=================");
                                }
                                , delegate ()
                                {
                                    // On failure the sent amount is added back to anything that
                                    // built up meanwhile. Example: 50 sent and failed, 10 added
                                    // since, so 60 is pending. A replacement type keeps any newer
                                    // pending value, otherwise the sent value is restored.
                                    int CacheDataReset = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + type.ToString(), 0);
                                    BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + type.ToString(), isCover ? (CacheDataReset > 0 ? CacheDataReset : CacheData) : CacheData + CacheDataReset);
                                    Debuger.Log("log_ver1.0", "masterboard update data failed, recover: " + type + "," + CacheDataReset);
                                }
                                );
                        }
                    }
            }
        }
        #endregion

        #region UserGrowthLocal

        /// <summary>
        /// args[0] must be a long holding the robot's total mileage. Only positive growth since the
        /// last report counts. Example: baseline 1000 and a report of 1030 give delta 30, added
        /// both to the pending amount and to the displayed total.
        /// </summary>
        private void OnRobomasterSystemTotalMileage(params object[] args)
        {
            long mileage = (long)args[0];
            if(OnRobotDriveMileageChange!=null)
            OnRobotDriveMileageChange(mileage);
            // A baseline of -1 means the first report since startup or disconnect, which is only
            // stored, never counted.
            if (RobotDriveMileage >= 0)
            {
                long delta = mileage - RobotDriveMileage;
                // A zero or negative delta, for example after a counter reset, adds nothing, but
                // the baseline below still moves to the new value.
                if (delta > 0)
                {
         
                    // The long delta is cast to int before being added to the int pending amount.
                    int increaseStepData= BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + UserGrowthDataType.DrivingMileage.ToString(), 0) + (int)delta;
                    BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.DrivingMileage.ToString(), increaseStepData);
                    UserGrowthDataDict[UserGrowthDataType.DrivingMileage.ToString()] = UserGrowthDataDict[UserGrowthDataType.DrivingMileage.ToString()] + delta;
                    SaveDataToCache(UserGrowthDataType.DrivingMileage);
                }
            }
            // Always stored, so the next report is measured from this value whether or not
            // anything was added.
            RobotDriveMileage = mileage;
            Debuger.Log("log_ver1.0", "Debug RobomasterSystemTotalMileage" + mileage);

        }
        /// <summary>
        /// Same scheme as mileage. Example: baseline 600 and a report of 660 add 60 to the pending
        /// and displayed DrivingDuration; a drop such as 660 to 10 adds nothing and makes 10 the
        /// new baseline.
        /// </summary>
        private void OnRobomasterSystemTotalDrivingTime(params object[] args)
        {
            long drivingTime = (long)args[0];
            if (OnRobotDriveDurationChange != null)
                OnRobotDriveDurationChange(drivingTime);
            if (RobotDriveDuration >= 0)
            {
                long delta = drivingTime - RobotDriveDuration;
                if (delta > 0)
                {
                    int increaseDrivingTimeData = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + UserGrowthDataType.DrivingDuration.ToString(), 0) + (int)delta;
                    BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.DrivingDuration.ToString(), increaseDrivingTimeData);
                    UserGrowthDataDict[UserGrowthDataType.DrivingDuration.ToString()] = UserGrowthDataDict[UserGrowthDataType.DrivingDuration.ToString()] + delta;
                    SaveDataToCache(UserGrowthDataType.DrivingDuration);
                }
            }
            RobotDriveDuration = drivingTime;
            Debuger.Log("log_ver1.0", "Debug RobomasterSystemTotalDrivingTime " + drivingTime);
        }

        /// <summary>
        /// Records when an event started, using Time.fixedTime; an empty or null id is ignored, and
        /// beginning the same id again restarts it.
        /// </summary>
        public void AnalyticToolEventBegin(string eventId)
        {
            if (string.IsNullOrEmpty(eventId))
            {
                return;
            }
            mEventDict[eventId] = Time.fixedTime;
        }
        /// <summary>
        /// Ends an event that Begin started; an id with no start is ignored. Elapsed seconds are
        /// truncated to a whole number, for example a start at 12.5 and an end at 100.0 give 87.5,
        /// which adds 87.
        /// </summary>
        public void AnalyticToolEventEnd(string eventId, Dictionary<string, string> attributes = null)
        {
            if (string.IsNullOrEmpty(eventId))
            {
                return;
            }
            if (mEventDict.ContainsKey(eventId))
            {
                float seconds =(Time.fixedTime - mEventDict[eventId]);
                // Removing the entry means a second End for the same id does nothing until Begin
                // is called again.
                mEventDict.Remove(eventId);
                if (attributes == null)
                    attributes = new Dictionary<string, string>();
                // Only this event id feeds growth data, and both labels below add to CodeDuration;
                // other ids are timed and then dropped.
                if (eventId == "rm_app_function_stay_duration")
                {
                    if (attributes.ContainsKey("label") && attributes["label"] == "lab_myprograme")
                    {
                        UpdateUserCodeDurationWithIncrement((long)seconds);
                    }
                    if (attributes.ContainsKey("label") && attributes["label"] == "lab_road_to_mastery")
                    {
                        UpdateUserCodeDurationWithIncrement((long)seconds);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds lineNum to the pending WriteCodeLineNumber amount and to the displayed total. A
        /// negative value lowers both, and the uploader only sends a pending amount above 0.
        /// </summary>
        public void UpdateUserWriteCodeLineNumberWithIncrement(long lineNum)
        {   
            int increaseDataSaved = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + UserGrowthDataType.WriteCodeLineNumber.ToString(), 0) + (int)lineNum;
            BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.WriteCodeLineNumber.ToString(), increaseDataSaved);
            UserGrowthDataDict[UserGrowthDataType.WriteCodeLineNumber.ToString()] = UserGrowthDataDict[UserGrowthDataType.WriteCodeLineNumber.ToString()] + lineNum;
            SaveDataToCache(UserGrowthDataType.WriteCodeLineNumber);
        }
        /// <summary>
        /// Adds seconds of coding time the same way, and is called from AnalyticToolEventEnd for
        /// the two tracked labels.
        /// </summary>
        public void UpdateUserCodeDurationWithIncrement(long duration)
        {
            int increaseDataSaved = BRIRERELPlayerPrefs.GetInt(GetCurrentAccount() + UserGrowthDataType.CodeDuration.ToString(), 0) + (int)duration;
            BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.CodeDuration.ToString(), increaseDataSaved);
            UserGrowthDataDict[UserGrowthDataType.CodeDuration.ToString()] = UserGrowthDataDict[UserGrowthDataType.CodeDuration.ToString()] + duration;
            SaveDataToCache(UserGrowthDataType.CodeDuration);
        }
        
        /// <summary>
        /// Keeps the highest level only: with 5 stored, a call with 4 does nothing and a call with
        /// 7 writes 7. The pending key receives the level itself, not a difference, and the
        /// uploader sends it with cover true so it replaces the server value.
        /// </summary>
        public void UpdateUserMasterRoadCompleteLevel(long level)
        {
            int levelSaved = (int)UserGrowthDataDict[UserGrowthDataType.MasterRoadCompleteLevel.ToString()];
            int newLevel = (int)level;
            if (newLevel > levelSaved)
            {
                BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.MasterRoadCompleteLevel.ToString(), newLevel);
                UserGrowthDataDict[UserGrowthDataType.MasterRoadCompleteLevel.ToString()] = level;
                SaveDataToCache(UserGrowthDataType.MasterRoadCompleteLevel);
            }   
        }
        /// <summary>
        /// Keeps the best score in the same way as the level, so a lower or equal score leaves both
        /// preference entries unchanged.
        /// </summary>
        public void UpdateUserChallengeShootScore(long sccore)
        {
            int scoreSaved = (int)UserGrowthDataDict[UserGrowthDataType.ChallengeTargetPracticeScore.ToString()];
            int newScore = (int)sccore;
            if (newScore > scoreSaved)
            {
                BRIRERELPlayerPrefs.SetInt(GetCurrentAccount() + UserGrowthDataType.ChallengeTargetPracticeScore.ToString(), newScore);
                UserGrowthDataDict[UserGrowthDataType.ChallengeTargetPracticeScore.ToString()] = sccore;
                SaveDataToCache(UserGrowthDataType.ChallengeTargetPracticeScore);
            }
        }
        /// <summary>
        /// Returns the in-memory total, or 0 when the dictionary lacks the key; every enum name is
        /// seeded in Awake, so the fallback applies only before Awake.
        /// </summary>
        public long GetUserGrowthDataFromCache(UserGrowthDataType userGrowthDataType)
        {
            if (UserGrowthDataDict != null && UserGrowthDataDict.ContainsKey(userGrowthDataType.ToString()))
            {
                return UserGrowthDataDict[userGrowthDataType.ToString()];
            }
            return 0;
        }

        /// <summary>
        /// Returns 100000 only when the key is missing. Awake seeds every enum name with 0, so a
        /// defined type reads 0 until a self-rank reply arrives.
        /// </summary>
        public long GetUserGrowthDataRankFromCache(UserGrowthDataType userGrowthDataType)
        {
            if (UserGrowthDataSelfRankDict != null && UserGrowthDataSelfRankDict.ContainsKey(userGrowthDataType.ToString()))
            {
                return UserGrowthDataSelfRankDict[userGrowthDataType.ToString()];
            }
            return 100000;
        }

        /// <summary>
        /// -1 while no robot report has arrived since startup or the last disconnect.
        /// </summary>
        public long GetRobotDriveMileage()
        {
           return RobotDriveMileage;
        }

        public long GetRobotDriveDuration()
        {
            return RobotDriveDuration;
        }
        #region BulletinServiceAPI

        /// <summary>
        /// Starts the request on this component, so it stops if the component is destroyed or
        /// disabled; the callbacks run later, on a future frame.
        /// </summary>
        public void UpdateUserGrowthData(UserGrowthDataType type, long data, bool isCover, Action<UpdateOrGetUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            StartCoroutine(IUpdateUserGrowthData(type, data, isCover, sucessCallback, failCallback));
        }
        /// <summary>
        /// Sends a single item per call. The signature covers scoreType, lowercase cover, score and
        /// then the timestamp, in that order. Example: "DrivingMileage" + "false" + "30" + the
        /// timestamp.
        /// </summary>
        IEnumerator IUpdateUserGrowthData(UserGrowthDataType type, long data, bool isCover, Action<UpdateOrGetUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            string serverURL = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.BRIRERELServiceUserUpdateScore, NetworkConst.isDebug);

            UpdateUserGrowthDataEntity updateEntity = new UpdateUserGrowthDataEntity();
            updateEntity.timestamp = GetTimeStamp();
            updateEntity.items.Add(new UpdateUserGrowthDataTypeEntity(type.ToString(), isCover, data));

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i < updateEntity.items.Count; i++)
            {

                // bool.ToString gives "True" or "False", so ToLower makes the signed text "true"
                // or "false".
                builder.Append(updateEntity.items[i].scoreType + updateEntity.items[i].cover.ToString().ToLower() + updateEntity.items[i].score);
            }
            builder.Append(updateEntity.timestamp);
            updateEntity.signature = GetSignature(builder.ToString());
            // Newtonsoft uses the field names timestamp, signature and items as the JSON keys, so
            // renaming those fields changes the request body.
            string postJsonData = JsonConvert.SerializeObject(updateEntity);

            UnityWebRequest webRequest = UnityWebRequest.Put(serverURL, postJsonData);
            // The token header is added only when a token exists; without it the request is still
            // sent.
            if (!string.IsNullOrEmpty(AccountManager.Instance.GetCurrentToken()))
            {
                webRequest.SetRequestHeader("token", AccountManager.Instance.GetCurrentToken());
            }
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.certificateHandler = new BRIRERELWebRequestCertHandler();

            yield return webRequest.SendWebRequest();
            // "N/A" marks an empty body, and later branches treat it as a failure instead of
            // parsing it.
            string responseResult = "N/A";
            if (webRequest.downloadedBytes > 0)
            {
                responseResult = webRequest.downloadHandler.text;
            }
            // Callbacks run only when the delegate is non-null and has a Target. Delegates bound
            // to static methods have a null Target, so those are skipped.
            if (webRequest.isHttpError)
            {
                Debuger.Log("log_ver1.0", "IUpdateUserGrowthData : isHttpError" + responseResult);
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }

            }
            else if (webRequest.isNetworkError)
            {
                Debuger.Log("log_ver1.0","IUpdateUserGrowthData isNetworkError");
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }
            }
            else
            {
                if (responseResult == "N/A")
                {
                    if (failCallback != null && failCallback.Target != null)
                    {
                        failCallback();
                    }
                    yield break;
                }
                // Each returned score replaces the in-memory total for its scoreType. The "_Cache"
                // preferences are not rewritten here, so the next LoadFromCache still reads the
                // last locally saved values.
                UpdateOrGetUserGrowthDataReturnEntity getCentenceData = new UpdateOrGetUserGrowthDataReturnEntity(responseResult);
                foreach (UpdateUserGrowthDataReturnEntityData d in getCentenceData.data)
                {
                    UserGrowthDataDict[d.scoreType] = d.score;
                }
                if (sucessCallback != null && sucessCallback.Target != null)
                {
                    sucessCallback(getCentenceData);
                }
            }
        }

        public void GetUserGrowthData(Action<UpdateOrGetUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            StartCoroutine(IGetUserGrowthData(sucessCallback, failCallback));
        }
        /// <summary>
        /// Fetches all totals. Only the timestamp is signed, and the timestamp and signature go in
        /// the query string.
        /// </summary>
        IEnumerator IGetUserGrowthData(Action<UpdateOrGetUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            string serverURL = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.BRIRERELServiceUserGetScore, NetworkConst.isDebug);
            long timestamp = GetTimeStamp();
            string signature = GetSignature(timestamp.ToString());
            string getURLString = serverURL + "?timestamp=" + timestamp + "&signature=" + signature;

            UnityWebRequest webRequest = UnityWebRequest.Get(getURLString);
            if (!string.IsNullOrEmpty(AccountManager.Instance.GetCurrentToken()))
            {
                webRequest.SetRequestHeader("token", AccountManager.Instance.GetCurrentToken());
            }
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webRequest.SendWebRequest();
            string responseResult = "N/A";
            if (webRequest.downloadedBytes > 0)
            {
                responseResult = webRequest.downloadHandler.text;
            }
            if (webRequest.isHttpError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthData : isHttpError" + responseResult);
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }

            }
            else if (webRequest.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthData isNetworkError");
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }
            }
            else
            {
                if (responseResult == "N/A")
                {
                    if (failCallback != null && failCallback.Target != null)
                    {
                        failCallback();
                    }
                    yield break;
                }
                // Overwrites local totals with the server's, so increments recorded locally but
                // not yet uploaded are not reflected until the next local update or fetch.
                UpdateOrGetUserGrowthDataReturnEntity getCentenceData = new UpdateOrGetUserGrowthDataReturnEntity(responseResult);
                foreach (UpdateUserGrowthDataReturnEntityData d in getCentenceData.data)
                {
                    UserGrowthDataDict[d.scoreType] = d.score;
                }
                if (sucessCallback != null && sucessCallback.Target != null)
                {
                    sucessCallback(getCentenceData);
                }
            }
        }

        public void GetUserGrowthDataSelfRank(UserGrowthDataType type, Action<GetUserGrowthDataSelfRankReturnEntity> sucessCallback, Action failCallback)
        {
            StartCoroutine(IGetUserGrowthDataSelfRank(type, sucessCallback, failCallback));
        }
        /// <summary>
        /// Fetches this user's rank for one type, signing scoreType followed by the timestamp.
        /// </summary>
        IEnumerator IGetUserGrowthDataSelfRank(UserGrowthDataType type, Action<GetUserGrowthDataSelfRankReturnEntity> sucessCallback, Action failCallback)
        {
            string serverURL = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.BRIRERELServiceUserGetRank, NetworkConst.isDebug);

            string scoreType = type.ToString();
            long timestamp = GetTimeStamp();
            string signature = GetSignature(scoreType + timestamp.ToString());
            string getURLString = serverURL + "?scoreType=" + scoreType + "&timestamp=" + timestamp + "&signature=" + signature;

            UnityWebRequest webRequest = UnityWebRequest.Get(getURLString);
            if (!string.IsNullOrEmpty(AccountManager.Instance.GetCurrentToken()))
            {
                webRequest.SetRequestHeader("token", AccountManager.Instance.GetCurrentToken());
            }
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webRequest.SendWebRequest();
            string responseResult = "N/A";
            if (webRequest.downloadedBytes > 0)
            {
                responseResult = webRequest.downloadHandler.text;
            }
            if (webRequest.isHttpError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthDataSelfRank : isHttpError" + responseResult);
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }

            }
            else if (webRequest.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthDataSelfRank isNetworkError");
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }
            }
            else
            {
                if (responseResult == "N/A")
                {
                    if (failCallback != null && failCallback.Target != null)
                    {
                        failCallback();
                    }
                    yield break;
                }
                GetUserGrowthDataSelfRankReturnEntity getCentenceData = new GetUserGrowthDataSelfRankReturnEntity(responseResult);
                // The key comes from the reply's scoreType, not the requested type, so a reply for
                // another type updates that entry.
                UserGrowthDataSelfRankDict[getCentenceData.data.scoreType] = getCentenceData.data.rank;
                if (sucessCallback != null && sucessCallback.Target != null)
                {
                    sucessCallback(getCentenceData);
                }
            }
        }
        public void GetUserGrowthDataTopRank(UserGrowthDataType type, Action<GetUserGrowthDataTopRankReturnEntity> sucessCallback, Action failCallback)
        {
            StartCoroutine(IGetUserGrowthDataTopRank(type, sucessCallback, failCallback));
        }
        /// <summary>
        /// Fetches the leaderboard for one type with the same signing scheme as the self-rank
        /// request.
        /// </summary>
        IEnumerator IGetUserGrowthDataTopRank(UserGrowthDataType type, Action<GetUserGrowthDataTopRankReturnEntity> sucessCallback, Action failCallback)
        {
            string serverURL = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.BRIRERELServiceUserGetTopRank, NetworkConst.isDebug);
            string scoreType = type.ToString();
            long timestamp = GetTimeStamp();
            string signature = GetSignature(scoreType + timestamp.ToString());
            string getURLString = serverURL + "?scoreType=" + scoreType + "&timestamp=" + timestamp + "&signature=" + signature;

            UnityWebRequest webRequest = UnityWebRequest.Get(getURLString);
            if (!string.IsNullOrEmpty(AccountManager.Instance.GetCurrentToken()))
            {
                webRequest.SetRequestHeader("token", AccountManager.Instance.GetCurrentToken());
            }
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webRequest.SendWebRequest();
            string responseResult = "N/A";
            if (webRequest.downloadedBytes > 0)
            {
                responseResult = webRequest.downloadHandler.text;
            }
            if (webRequest.isHttpError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthDataTopRank isHttpError" + responseResult);
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }

            }
            else if (webRequest.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "IGetUserGrowthDataTopRank isNetworkError");
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }
            }
            else
            {
                if (responseResult == "N/A")
                {
                    if (failCallback != null && failCallback.Target != null)
                    {
                        failCallback();
                    }
                    yield break;
                }
                GetUserGrowthDataTopRankReturnEntity getCentenceData = new GetUserGrowthDataTopRankReturnEntity(responseResult);
                // Stores the whole reply, replacing any earlier one for that scoreType.
                UserGrowthDataTopRankDict[getCentenceData.data.scoreType] = getCentenceData;
                if (sucessCallback != null && sucessCallback.Target != null)
                {
                    sucessCallback(getCentenceData);
                }
            }
        }

        public void DeleteUserGrowthData(Action<DeleteUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            StartCoroutine(IDeleteUserGrowthData(sucessCallback, failCallback));
        }
        /// <summary>
        /// Asks the server to delete the user's scores. Local dictionaries and preferences are left
        /// unchanged.
        /// </summary>
        IEnumerator IDeleteUserGrowthData(Action<DeleteUserGrowthDataReturnEntity> sucessCallback, Action failCallback)
        {
            string serverURL = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.BRIRERELServiceUserDeleteScore, NetworkConst.isDebug);
            long timestamp = GetTimeStamp();
            string signature = GetSignature(timestamp.ToString());
            string getURLString = serverURL + "?timestamp=" + timestamp + "&signature=" + signature;

            UnityWebRequest webRequest = UnityWebRequest.Delete(getURLString);
            if (!string.IsNullOrEmpty(AccountManager.Instance.GetCurrentToken()))
            {
                webRequest.SetRequestHeader("token", AccountManager.Instance.GetCurrentToken());
            }
            webRequest.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return webRequest.SendWebRequest();
            string responseResult = "N/A";
            if (webRequest.downloadedBytes > 0)
            {
                responseResult = webRequest.downloadHandler.text;
            }
            if (webRequest.isHttpError)
            {
                Debuger.Log("log_ver1.0", "IDeleteUserGrowthData isHttpError" + responseResult);
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }

            }
            else if (webRequest.isNetworkError)
            {
                Debuger.Log("log_ver1.0", "IDeleteUserGrowthData isNetworkError");
                if (failCallback != null && failCallback.Target != null)
                {
                    failCallback();
                }
            }
            else
            {
                // Unlike the other requests there is no empty-body check, so success is reported
                // even when the body is "N/A".
                if (sucessCallback != null && sucessCallback.Target != null)
                {
                    sucessCallback(new DeleteUserGrowthDataReturnEntity(responseResult));
                }
            }
        }
        #endregion

        #region BulletinRequestUtil
        /// <summary>
        /// Computes an HMAC-SHA1 of the ASCII content with the key from GetKey, as 40 uppercase hex
        /// characters. The server can check it against the same text built on its side.
        /// </summary>
        private string GetSignature(string content)
        {
            System.Security.Cryptography.HMACSHA1 myhmacsha1 = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.ASCII.GetBytes(GetKey()));
            byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(content);
            return hexStringFromData(myhmacsha1.ComputeHash(byteArray));
        }
        /// <summary>
        /// NetworkConst.isDebug selects which key-chain entry is used, matching the server URLs
        /// that GetURLString picks from the same flag.
        /// </summary>
        private string GetKey()
        {
            if (NetworkConst.isDebug)
            {
                return BRIREREL.Robot.Service.BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIREREL.Robot.Service.BRIRERELKeyChainIndex.USER_DEV);
            }
            else
            {
                return BRIREREL.Robot.Service.BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIREREL.Robot.Service.BRIRERELKeyChainIndex.USER_PROD);
            }
        }
        /// <summary>
        /// Formats each byte as two uppercase hex digits, for example 10 becomes "0A"; null input
        /// gives an empty string.
        /// </summary>
        private string hexStringFromData(byte[] data)
        {
            string outstring = "";
            if (data != null)
            {
                for (int index = 0; index < data.Length; index++)
                {
                    outstring += data[index].ToString("X2");
                }
            }
            return outstring;

        }
        /// <summary>
        /// Converts local time to Unix seconds. Local Now minus the epoch counts seconds as if
        /// local time were UTC, and subtracting the current UTC offset corrects that. Example: at
        /// UTC+8, a local reading 9 hours past the epoch gives 3600.
        /// </summary>
        long GetTimeStamp()
        {
            DateTime epochDateTime = new DateTime(1970, 1, 1);
            DateTime utcDateTime = DateTime.Now;
            TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
            double timestamp = (double)(utcDateTime - epochDateTime - utcOffset).TotalSeconds;
            return (long)timestamp;

        }
        #endregion
    }

    /// <summary>
    /// Request body for the score update; items starts as an empty list, so Add works without
    /// setup.
    /// </summary>
    class UpdateUserGrowthDataEntity
    {
        public long timestamp;
        public string signature;
        public List<UpdateUserGrowthDataTypeEntity> items = new List<UpdateUserGrowthDataTypeEntity>();
    }
    /// <summary>
    /// One score entry: cover true asks the server to replace the value, and false asks it to add
    /// to it, as chosen in IUploadData.
    /// </summary>
    class UpdateUserGrowthDataTypeEntity
    {
        public string scoreType;
        public bool cover;
        public long score;
        public UpdateUserGrowthDataTypeEntity(string type, bool cover, long s)
        {
            scoreType = type;
            this.cover = cover;
            score = s;
        }
    }
    /// <summary>
    /// Status part of a server reply, which the return entities below build on.
    /// </summary>
    public class UserGrowthDataReturnEntityResult
    {
        public int code;
        public string message;
    }

    /// <summary>
    /// result is pre-created, so it is not null even when a reply omits it.
    /// </summary>
    public class UserGrowthDataReturnEntityBase
    {
        public UserGrowthDataReturnEntityResult result = new UserGrowthDataReturnEntityResult();
    }
    /// <summary>
    /// One scoreType and score pair from an update or fetch reply, written into UserGrowthDataDict
    /// by name.
    /// </summary>
    public class UpdateUserGrowthDataReturnEntityData
    {
        public string scoreType;
        public long score;
    }
}
