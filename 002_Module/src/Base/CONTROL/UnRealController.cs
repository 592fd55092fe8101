/*
 * Stands in for a robot link by driving a robot object that already exists in the scene.
 * CreateConnect optionally loads a scene additively, then polls for a GameObject tagged
 * "VirtualRobot" with the requested name and keeps its IVirtualRobot component in mRobot. Most
 * Send methods forward to that robot: stick and speed values are scaled into Move calls, and
 * gimbal and chassis motion run as per-frame coroutines that replace one another and end on a stop
 * command. Many interface members do nothing or return fixed values. Methods that use mRobot
 * without a null check need CreateConnect to have finished first.
 */
using BRIREREL;
using COMMON;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using BRIREREL.Foundations;
using System.IO;
using Base.TOOL;

namespace Base.CONTROL
{
    public class UnRealController : IControl
    {
        /// <summary>
        /// Starts true; CreateConnect sets it false until Connect has found a robot.
        /// </summary>
        private bool mIsConnect = true;
        /// <summary>
        /// Fixed at Station; nothing here changes it.
        /// </summary>
        private LinkMode mLinkMode = LinkMode.Station;
        /// <summary>
        /// Holds the first instance that ran Awake.
        /// </summary>
        protected static IControl mInstance;
        /// <summary>
        /// Null until Connect finds a matching robot; CreateConnect resets it to null.
        /// </summary>
        public IVirtualRobot mRobot;
        public static IControl Instance
        {
            get
            {
                return mInstance;
            }
        }
        /// <summary>
        /// Keeps the first instance as mInstance; any later one logs an error and Destroy(this)
        /// removes only that component.
        /// </summary>
        void Awake()
        {
            if (mInstance == null) mInstance = this;
            else
            {
                Debuger.Error("log_ver1.0", "RealController: There can only be one instance.");
                Destroy(this);
            }
        }

        /// <summary>
        /// A direct cast, so it throws if mRobot holds some other IVirtualRobot type; a null mRobot
        /// comes back as null.
        /// </summary>
        public VirtualRobot GetVirtualRobot()
        {
            return (VirtualRobot)mRobot;
        }

        public override bool IsConnect()
        {
            return mIsConnect;
        }
        public override LinkMode GetLinkMode()
        {
            return mLinkMode;
        }
        #region MyRegion
        private GimbalAttitude mGimbalAttitude;
        public override GimbalAttitude GetGimbalAttitude()
        {
            return mGimbalAttitude;
        }
        private int mGimbalControlMode;
        public override int GimbalControlMode
        {
            get { return mGimbalControlMode; }
            set { mGimbalControlMode = value; }
        }
        #endregion


        #region 通信链路系统
        /// <summary>
        /// Clearing mRobot and mIsConnect first makes IsConnect report false, and the null-checked
        /// methods do nothing, while the search runs.
        /// </summary>
        public override void CreateConnect(string search, string scene)
        {
            mRobot = null;
            mIsConnect = false;
            //机器人名称，场景名称
            StartCoroutine(Connect(search, scene));
        }

        /// <summary>
        /// A scene name of "none" skips loading and goes straight to the search.
        /// </summary>
        IEnumerator Connect(string search, string scene)
        {
            if (scene != "none")
            {
                AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                // Yielding the AsyncOperation suspends the coroutine until the additive load
                // completes, which SetActiveScene below needs.
                if (async.progress != 1)
                {
                    yield return async;
                }
                UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene));
            }
            // Polls every 0.1 s with no time limit and keeps the first object whose name equals
            // search. The wait at the end of the loop also runs after a match, so a connection
            // completes at least 0.1 s after the robot is found.
            while (mRobot == null)
            {
                var robots = GameObject.FindGameObjectsWithTag("VirtualRobot");
                foreach (GameObject robot in robots)
                {
                    if (robot != null && robot.name == search)
                    {
                        mRobot = robot.GetComponent<IVirtualRobot>();
                        break;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            // The robot's IsControlSelf is cleared before the connection is reported as
            // established.
            mRobot.IsControlSelf = false;
            mIsConnect = true;
            Debuger.Log("log_ver1.0", mRobot.ToString() + " Robot Connecting!");
        }

        /// <summary>
        /// The Wi-Fi and reboot commands have no effect in this controller.
        /// </summary>
        public override void SendWifiSSID(string ssid)
        {
        }

        public override void SendWifiPassword(string password)
        {
        }

        public override void SendWifiReboot()
        {
        }

        public override void SendRebootDevice()
        {
        }

        #endregion
        #region Pull Listener
        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="key">事件类型</param>
        /// <param name="callback">回调函数</param>
        public override void AddListener(BRIRERELKeys key, BaseEventMachine.OnEvent callback, object listener)
        {
            // The listener argument is ignored. A callback added before a robot is connected is
            // dropped, and callbacks stay on the robot they were added to if CreateConnect later
            // replaces it.
            if (mRobot == null) return;
            mRobot.Listener.Add(key, callback);
        }
        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="key">事件类型</param>
        /// <param name="callback">回调函数</param>
        public override void RemoveListener(BRIRERELKeys key, BaseEventMachine.OnEvent callback, object listener)
        {
            // Removal goes through the current robot's Listener, so it does nothing while no robot
            // is connected.
            if (mRobot == null) return;
            mRobot.Listener.Remove(key, callback);
        }

        /// <summary>
        /// Answers at once by calling the callback synchronously, only for the current-HP and
        /// total-HP keys; any other key never calls back. mRobot must already be set.
        /// </summary>
        public override void GetAvailableValue(BRIRERELKeys key , BaseEventMachine.OnEvent callback)
        {
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP)
            {
                callback(mRobot.HP);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalHP)
            {
                callback(mRobot.MaxHP);
            }
        }
        /// <summary>
        /// 拉取值类型的属性
        /// </summary>
        /// <param name="key">属性键</param>
        /// <param name="callback">回调函数</param>
        public override void PullValue(BRIRERELKeys key, BaseEventMachine.OnEvent callback)
        {
            // Only the game colour config key is answered, with the robot's LEDColor; other keys
            // never call back.
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig)
            {
                callback(mRobot.LEDColor);
            }
        }
        #endregion

        #region 编码控制链路
        private UnderpanMode underpanMode;
        private float mOldYaw;
        private float mOldPitch;
        private float mYaw;
        private float mPitch;
        private float mThrottle;
        private float mRoll;

        /// <summary>
        /// Scales the sticks into Move arguments: throttle = lv*100, roll = -lh*50, pitch = -rv*10,
        /// yaw = -rh*10. For example, lv 0.5, lh 0.2, rv 1 and rh -0.3 give 50, -10, -10 and 3. The
        /// control flags, ctrlMode and reserved are ignored. Under ControlLock the inputs are
        /// zeroed, so Move is still called, but with zero motion.
        /// </summary>
        public override void SendPose(float lv,float lh,float rv, float rh, bool isLeftCtl, bool isRightCtl, ulong ctrlMode, ulong reserved)
        {
            if (ControlLock) //失联保护，外部数据无效化
            {
                lv = 0;
                lh = 0;
                rv = 0;
                rh = 0;
            }
            if (mRobot == null) return;

            mYaw = -rh * 10;

            mPitch = -rv * 10 ;

            mThrottle = lv * 100;

            mRoll = -lh * 50;
            // Argument order is throttle, roll, pitch, yaw, then the chassis mode.
            mRobot.Move(mThrottle, mRoll, mPitch, mYaw , underpanMode);

            mOldYaw = rh;
            mOldPitch = rv;
        }

        /// <summary>
        /// ControlLock forces id to 0 before it reaches the robot; id is truncated to int and
        /// isFromRecorder is ignored.
        /// </summary>
        public override void SendFire(long id, int isFromRecorder = 0)
        {
            if (ControlLock) //失联保护，外部数据无效化
            {
                id = 0;
            }
            if (mRobot == null) return;
            mRobot.Fire((int)id);
        }
        #endregion
        #region 激光

        public override void SendInfraredRay(int skillID)
        {
        }
        #endregion

        #region 视频链路
        /// <summary>
        /// Logs first and then forwards without a null check, so it needs a connected robot.
        /// </summary>
        public override void SendCameraDigitalZoom(long zoom, bool isSmooth)
        {
            Debuger.Log("log_ver1.0", "Camera Digital Zoom : [" + zoom + "]");
            mRobot.SendCameraDigitalZoom(zoom, isSmooth);
        }
        #endregion
        #region 比赛系统
        /// <summary>
        /// The log line runs even when no robot is connected; only the forwarding is skipped.
        /// </summary>
        public override void SendBattleBegin(int teamNum, int playerID)
        {
            Debuger.Log("log_ver1.0", "BRIRERELRobomasterSystemGameRoleConfig:[" + playerID + "]\tTeamNUM:[" + teamNum + "]");
            if (mRobot == null) return;
            mRobot.BattleBegin(teamNum, playerID);
        }

        /// <summary>
        /// Only logs; result is ignored.
        /// </summary>
        public override void SendBattleEnd(int result)
        {
            Debuger.Log("log_ver1.0", "not implement");
        }

        public override void SendBattleConfigSkillTable()
        {
        }
        #endregion

        #region 灯效系统
        /// <summary>
        /// The lighting commands are forwarded only while a robot is connected and are silently
        /// dropped otherwise.
        /// </summary>
        public override void SendRobotColor(Color color)
        {
            if(mRobot != null) mRobot.SendRobotColor(color);
        }

        public override void SendRobotHeadLightBrightness(float brightness)
        {
        }

        public override void SendLEDColor(BRIRERELArmorLED deviceID, ushort time, Color color)
        {
            if(mRobot != null) mRobot.SendLEDColor(deviceID, time, color);

        }
        public override void SendLEDClose(BRIRERELArmorLED deviceID)
        {
            if(mRobot != null) mRobot.SendLEDClose(deviceID);

        }
        public override void SendLEDReset()
        {
            if(mRobot != null) mRobot.SendLEDReset();
        }
        #endregion

        #region 云台系统
        public override void SendGimbalReset()
        {
            if (mRobot == null) return;
            mRobot.ResetGimbal();
        }
        /// <summary>
        /// The one gimbal motion coroutine shared by the speed, angle and stop commands; starting a
        /// new motion stops the previous one first.
        /// </summary>
        private IEnumerator gimbalCoroutine;

        public override void SendGimbalSpeedPose(int speed, int axis)
        {
            if (gimbalCoroutine != null) StopCoroutine(gimbalCoroutine);
            gimbalCoroutine = StartGimbalMove(speed, axis);
            StartCoroutine(gimbalCoroutine);
        }

        /// <summary>
        /// Axis 0 drives pitch and axis 1 drives yaw, calling Move every frame in tank mode with
        /// every other input at zero until the coroutine is stopped. Speed is rescaled per axis:
        /// axis 0 with speed 40 gives -40/40*15/11 ≈ -1.36, and axis 1 with speed 30 gives
        /// -30/40*20/30 = -0.5. Any other axis yields once and ends.
        /// </summary>
        private IEnumerator StartGimbalMove(int speed, int axis)
        {
            if (axis == 0)
            {
                float adjustSpeed = -speed / 40f * 15f / 11f;
                while (true)
                {
                    mRobot.Move(0, 0, adjustSpeed, 0, UnderpanMode.UnderpanModeTank);
                    yield return true;
                }
            }
            else if (axis == 1)
            {
                float adjustSpeed = -speed / 40f * 20f / 30f;
                while (true)
                {
                    mRobot.Move(0, 0, 0, adjustSpeed, UnderpanMode.UnderpanModeTank);
                    yield return true;
                }
            }
            yield return true;
        }

        /// <summary>
        /// Converts the request into a constant speed, angle/duration truncated to int, and runs it
        /// for duration seconds. For example, angle 90 over 2 s gives speed 45, which on axis 1
        /// becomes -0.75 per frame; angle 10 over 4 s gives 2.5, truncated to 2.
        /// </summary>
        public override void SendGimbalAnglePose(int angle, int axis, float duration)
        {
            if (gimbalCoroutine != null) StopCoroutine(gimbalCoroutine);
            float targetSpeed = angle / duration;
            gimbalCoroutine = StartGimbalMove((int)targetSpeed, axis);
            StartCoroutine(gimbalCoroutine);
            // Captures this command's coroutine so the timer can tell whether a later command has
            // replaced it.
            var angleCoroutine = gimbalCoroutine;
            Singleton<ClockMachine>.Instance.CreateClock(duration, () =>
            {
                // The lambda only stops the movement if no newer gimbal command has started in
                // the meantime.
                if (gimbalCoroutine != angleCoroutine) return;
                StopCoroutine(gimbalCoroutine);
                // Also tells the robot to stop its gimbal, not only the coroutine.
                SendStopGimbal();
            });
        }

        public override void SendGimbalAbsoluteAnglePose(int angle, int axis, float duration)
        {
        }

        /// <summary>
        /// gimbalCoroutine is not cleared here, so later StopCoroutine calls on it are repeated
        /// stops of an already stopped routine.
        /// </summary>
        public override void SendStopGimbal()
        {
            if (gimbalCoroutine != null) StopCoroutine(gimbalCoroutine);
            if (mRobot != null) mRobot.StopGimbal();
        }

        #endregion

        #region 底盘系统
        /// <summary>
        /// Only logs; mode is ignored and sucessCallBack is never invoked.
        /// </summary>
        public override void SendUnderpanControlMode(ControlMode mode, Action sucessCallBack = null)
        {
            Debuger.Log("log_ver1.0", "SendUnderpanControlMode in UnrealController");
        }

        public override void SendUnderpanMode(UnderpanMode mode)
        {
        }
        /// <summary>
        /// The one chassis motion coroutine; each SendUnderpanMove stops the previous one before
        /// starting a new one.
        /// </summary>
        private IEnumerator underpanCoroutine;
        public override void SendUnderpanMove(float speedX, float speedY, float speedZ)
        {
            if (underpanCoroutine != null) StopCoroutine(underpanCoroutine);
            underpanCoroutine = StartUnderpanMove(speedX, speedY, speedZ);
            StartCoroutine(underpanCoroutine);
        }

        public override void SendUnderpanPosition(float pX, float pY, float pYaw)
        {
        }

        /// <summary>
        /// Rescales once, then calls Move every frame in angular-velocity mode until stopped: x*25
        /// as throttle, y*-25 as roll, z/7.6*0.67 as yaw, pitch 0. For example, (0.5, 0.2, 90)
        /// gives 12.5, -5 and about 7.93. It has no null check on mRobot.
        /// </summary>
        IEnumerator StartUnderpanMove(float speedX, float speedY, float speedZ)
        {
            speedX *= 25;
            speedY *= -25;
            speedZ /= 7.6f;
            speedZ *= 0.67f;

            while (true)
            {
                mRobot.Move(speedX, speedY, 0, speedZ, UnderpanMode.UnderpanModeAngularVelocity);
                yield return true;

            }

        }

        /// <summary>
        /// Does nothing at all while no robot is connected; otherwise it stops the chassis
        /// coroutine and then the robot's chassis.
        /// </summary>
        public override void SendUnderpanStop()
        {
            if (mRobot == null) return;
            if (underpanCoroutine != null) StopCoroutine(underpanCoroutine);
            mRobot.StopUnderpan();
        }
        #endregion

        #region 执行码控制系统
        private IEnumerator fireCoroutine;
        /// <summary>
        /// A single shot sends Fire(1) then Fire(0) in the same frame. Any other count runs the
        /// Fire coroutine; a count of zero or less starts a coroutine whose loop never runs.
        /// </summary>
        public override void SendWaterGunFire(int times)
        {
            if (mRobot == null) return;
            if (times == 1) //单次
            {
                mRobot.Fire(1);
                mRobot.Fire(0);
            }
            else //连发
            {
                fireCoroutine = Fire(times);
                StartCoroutine(fireCoroutine);

            }
        }

        /// <summary>
        /// Spreads the shots over about one second: times 4 gives a 0.25 s gap, with shots at 0,
        /// 0.25, 0.5 and 0.75 s.
        /// </summary>
        IEnumerator Fire(int times)
        {
            float time = 1.0f / times;
            int count = times;
            while (count > 0)
            {
                mRobot.Fire(1);
                mRobot.Fire(0);
                count--;
                yield return new WaitForSeconds(time);
            }
        }

        public override void SendCustomSkill(Action<bool> sucessAction = null)
        {
        }
        public override void StopCustomSkill(Action<bool> sucessAction = null)
        {
        }
        #endregion

        #region 技能应用
        public override void SendRunScript(string key, string sign, bool start, Action<bool> callback)
        {
        }

        /// <summary>
        /// No skill is ever reported as running.
        /// </summary>
        public override string GetRunningSkillKey()
        {
            return null;
        }
        #endregion
        #region 服务器通讯

        /// <summary>
        /// Ignores robotState and refills HP to MaxHP; needs a connected robot.
        /// </summary>
        public override void SetRobotState(RobotState robotState)
        {
            mRobot.HP = mRobot.MaxHP;
        }

        /// <summary>
        /// Sets HP to 0 on the connected robot; there is no null check.
        /// </summary>
        public override void SendKill()
        {
            mRobot.HP = 0.0f;
        }
        #endregion

        #region 视觉系统
        public override void SendDetectionEnable(BRIRERELDetectionType type, Action<bool> callback)
        {
        }

        public override void SendUserConfirmAutoAim(BRIRERELDetectionType type, bool isActive, Action<bool> callback)
        {
        }

        public override void SendAutoFollowTracking(Vector2 point, Action<bool> callback)
        {
        }

        public override void SendVisionTrackingDistance(float value)
        {
        }
        #endregion
        #region 设备系统
        /// <summary>
        /// Builds a new list on every call, containing every BRIRERELRobotDeviceType value, and
        /// stores it in WorkingDeviceList. A list a caller kept from an earlier call is not
        /// updated.
        /// </summary>
        public override List<BRIRERELRobotDeviceType> GetWorkingDeviceIDList()
        {
            WorkingDeviceList = new List<BRIRERELRobotDeviceType>();
            foreach (BRIRERELRobotDeviceType deviceType in Enum.GetValues(typeof(BRIRERELRobotDeviceType)))
            {
                WorkingDeviceList.Add(deviceType);
            }
            return WorkingDeviceList;
        }

        /// <summary>
        /// Built once with an empty state list per device type; later calls return the same
        /// dictionary.
        /// </summary>
        public override Dictionary<BRIRERELRobotDeviceType, List<int>> GetWorkingDeviceState()
        {
            if (mWorkingDeviceState == null)
            {
                mWorkingDeviceState = new Dictionary<BRIRERELRobotDeviceType, List<int>>();
                foreach (BRIRERELRobotDeviceType deviceType in Enum.GetValues(typeof(BRIRERELRobotDeviceType)))
                {
                    mWorkingDeviceState.Add(deviceType, new List<int>());
                }
            }
            return mWorkingDeviceState;
        }

        public override List<int> GetWorkingDeviceMessageList()
        {
            // Created empty on first use and reused afterwards.
            if (WorkingDeviceMessageList == null) WorkingDeviceMessageList = new List<int>();
            return WorkingDeviceMessageList;
        }

        #endregion
        #region 拍照
        public override void TakePhoto()
        {
            Debuger.Log("log_ver1.0", "拍照");
            StartCoroutine(StartTakePhoto());
        }

        /// <summary>
        /// Waits for the end of the frame so the render texture holds the finished frame, then
        /// copies the "GameRenderTexture" resource into an ARGB32 texture and writes a full-size
        /// JPEG and a thumbnail under Media in persistentDataPath.
        /// </summary>
        IEnumerator StartTakePhoto()
        {
            GameObject rtt = GameObject.FindWithTag("RTT");
            yield return new WaitForEndOfFrame();

            RenderTexture source = Resources.Load<RenderTexture>("GameRenderTexture");
            Texture2D uvtexRead = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);  //创建了一个空白的纹理

            //从顶出开始读取像素值到矩阵中

            ///Save current RT and set new one for reading
            RenderTexture saveActive = RenderTexture.active;
            // ReadPixels reads from whichever render texture is active, hence the temporary swap
            // and the restore afterwards.
            RenderTexture.active = source;

            //Read      
            uvtexRead.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);

            // Restore previously active render texture
            RenderTexture.active = saveActive;

            // Fits the thumbnail's longer side to 256 without upscaling: 1920x1080 gives a scale
            // of 0.1333 and a 256x144 thumbnail, while an image already 256 or smaller keeps scale
            // 1.
            float maxWOH = Mathf.Max(uvtexRead.width, uvtexRead.height);
            float scale = 256f / maxWOH;
            if (scale > 1) scale = 1;
            Texture2D scalTex = ScaleTexture(uvtexRead, (int)((float)uvtexRead.width * scale), (int)((float)uvtexRead.height * scale));
            // The main file is encoded from the full-size texture, not the scaled one.
            byte[] data = uvtexRead.EncodeToJPG();
            if (data == null)
            {
                Debuger.Error("log_ver1.0", "保存图片失败");
                yield return true;
            }

            string path = Application.persistentDataPath + Path.DirectorySeparatorChar.ToString() + "Media" + Path.DirectorySeparatorChar.ToString();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Appending seven zeros turns the whole seconds since local 1970-01-01 into ticks, so
            // the name is the current local time truncated to the second, as
            // rm_pic_yyyy_MM_dd_HH_mm_ss.jpg. Two photos in the same second get the same name, and
            // the later one overwrites the earlier.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(ConvertDateTimeInt(DateTime.Now) + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            string filename = "rm_pic_" + dtStart.Add(toNow).ToString("yyyy_MM_dd_HH_mm_ss") + ".jpg";
            File.WriteAllBytes(path + filename, data);

            byte[] dataScale = scalTex.EncodeToJPG();
            // The thumbnail name is the full file name plus ".thum.jpg", for example
            // name.jpg.thum.jpg.
            File.WriteAllBytes(path + filename + ".thum.jpg", dataScale);

            // Waits one frame before both textures are destroyed.
            yield return true;

            Destroy(uvtexRead);
            Destroy(scalTex);
        }

        /// <summary>
        /// Samples the source bilinearly at each target pixel's normalised position; incX and incY
        /// reduce to 1/targetWidth and 1/targetHeight. For a 256x144 target, pixel 300 is column
        /// 44, row 1, sampled at u = 44/256, v = 1/144.
        /// </summary>
        Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
            Color[] rpixels = result.GetPixels(0);
            float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
            float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
            for (int px = 0; px < rpixels.Length; px++)
            {
                rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * ((float)Mathf.Floor(px / targetWidth)));
            }
            result.SetPixels(rpixels, 0);
            result.Apply();
            return result;
        }

        /// <summary>
        /// Whole seconds between time and local 1970-01-01, truncated to int.
        /// </summary>
        static int ConvertDateTimeInt(System.DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (int)(time - startTime).TotalSeconds;
        }

        /// <summary>
        /// Recording only logs; nothing is captured.
        /// </summary>
        public override void StartRecordVideo()
        {
            Debuger.Log("log_ver1.0", "开始录像");
        }

        IEnumerator RecordTimeUpdate()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
            }
        }

        public override void StopRecordVideo()
        {
            Debuger.Log("log_ver1.0", "结束录像");
        }
        #endregion
        #region 系统模式设定
        public override void SendEscEncodingFlag(int flag)
        {
        }

        public override void SendAddressing(BRIRERELRobotDeviceType deviceType, BRIRERELAddressingParamValue addressingParamValue, Action<bool> callback)
        {
        }

        public override void SendMainControllerWheelSpeed(BRIRERELChassisWheelSpeedParamValue value)
        {
        }

        public override void SendVideoResolution(int type)
        {
        }

        public override void SendAntiFlicker(int type)
        {
        }

        public override void SendAudio(bool value)
        {
        }

        public override void SendFirmwareUpgrade()
        {
        }

        public override void SendSDCardFormat()
        {
        }

        public override void SendCurrState(BRIRERELAppPage state, BRIRERELAppScene scene)
        {
        }

        /// <summary>
        /// Always reports the unknown page.
        /// </summary>
        public override BRIRERELAppPage GetCurrState()
        {
            return BRIRERELAppPage.BrirerelAppPageRestUnknown;
        }
        #endregion

        #region 攻略库
        public override void SendSystemSafeMode(BRIRERELSystemSafeMode mode)
        {
        }
        public override void SendControlClaw(float claw, float height)
        {
        }
        public override void SendArmorEnterResetID()
        {
        }

        public override void SendArmorCancelResetID()
        {
        }

        public override void SendArmorResetIDSkip()
        {
        }
        #endregion
        #region 操作杆系统
        public override void SendGamePadParameter(BRIRERELKeys key, BRIRERELParamValue paramValue)
        {
        }
        #endregion
        #region 生产测试链路
        IEnumerator recordTimeUpdateCoroutine;

        public override void SendJudgeConfiguration(string value, Action<bool> callback)
        {
        }

        public override void SendBattleInfo(string value, Action<bool> callback)
        {
        }

        public override void SendSightRect(Vector2 value)
        {
        }

        public override void SendDeviceSpeakerLanguage(BRIRERELLanguageType value)
        {
        }

        public override void SendDeviceSpeakerVolumn(long value)
        {
        }

        public override void SendSystemChassisSpeedLevel(long value)
        {
        }

        public override void SendSystemChassisParam(BRIRERELKeys key, float value)
        {
        }

        public override void SendAutoBackWhenDisconnect(bool value)
        {
        }

        public override void SendAcceleratorInfo(float x, float y, float z)
        {
        }

        public override void SendGyroAttitudeAngle(float x, float y, float z)
        {
        }

        public override void SendGyroRotationRate(float x, float y, float z)
        {
        }

        public override void EnableAccelerometerInfoPush(bool enable)
        {
        }

        public override void EnableGyroAttitudeAnglePush(bool enable)
        {
        }

        public override void EnableGyroRotationRatePush(bool enable)
        {
        }

        public override void SendRobomasterSystemBarrelCoolDown()
        {
        }

        public override void RobomasterSystemResetBarrelOverheat()
        {
        }

        public override void StartGimbalAutoCalibrate(Action<bool> callback)
        {
        }

        public override void StartMainControllerIMUCalibrate(Action<bool> callback)
        {
        }

        public override void StopMainControllerIMUCalibrate(Action<bool> callback)
        {
        }

        public override void SendRobomasterSystemFunctionEnable(BRIRERELFunctionEnableParamValue pFunctionEnableParam)
        {
        }

        public override void SendRobotShutdown(Action<bool> callback)
        {
        }

        public override void SendwifiChannelSelectionMode(BRIRERELWiFiChannelSelectionMode mode)
        {
        }

        public override void SendWiFiLinkSNRPushEnabled(bool value)
        {
        }

        public override void SendWiFiLinkCurrentChannelNumber(long value)
        {
        }
        #endregion
        #region Rita协议
        public override void SetLowPowerConsumption(bool isOn, int time = 300, Action<bool> callback = null)
        {
        }

        public override void SetLowPowerConsumptionEnterOrExit(bool isEnter, Action<bool> callback = null)
        {
        }

        public override void SendCustomUIFunctionEventInfo(BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue)
        {
        }

        public override void SendCountryCode(string countryCode)
        {
        }

        public override void SendRobotArmPose(bool valid_x, bool valid_y, bool valid_z, bool valid_claw, bool mode, float chanel1, float chanel2, float chanel3, float chanel4)
        {
        }

        public override void SendRoboticArmCalibrate(Action<bool> callback)
        {
        }

        public override void SendRoboticArmInstall(int mainServoID, int viceServoID, Action<bool> callback)
        {
        }

        public override void SendRoboticArmUnInstall(Action<bool> callback)
        {
        }

        #endregion

        public override void SendDeviceLEDColor(BRIRERELRobotDeviceType deviceType, DJILEDColorParamValue colorParamValue)
        {
        }

        public override void SendRoboticArmControlMode(BRIRERELArmControlMode mode, Action<bool> callback)
        {
        }
    }
}
