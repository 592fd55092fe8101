/*
 * Declares, as an abstract Unity component, the whole set of queries and commands the app uses to
 * drive the robot, so callers can hold an IControl rather than a concrete controller. Every method
 * and property except GetTeamID is abstract and left to the deriving controllers, and the
 * protected fields are there for those controllers to use. GetTeamID is the one static helper, and
 * VirtualRobot uses it to turn its role id and team count into a team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BRIREREL;
using BRIREREL.Foundations;

namespace Base.CONTROL
{
    /// <summary>
    /// What every screen drives the robot through: RealController talks to the robot, UnRealController
    /// to the virtual robot in the scene. ControllerFactory hands out the one for a ConnectMode.
    /// </summary>
    public abstract class IControl : MonoBehaviour
    {
        /// <summary>
        /// While set, stick and fire input is zeroed before it is sent.
        /// </summary>
        public bool ControlLock;
        /// <summary>
        /// While set, fire is sent as id 0.
        /// </summary>
        public bool GunLock;
        /// <summary>
        /// Seconds left before fire is let through; the controller counts it down each frame.
        /// </summary>
        protected float GunLockCoundown;

        /// <summary>
        /// Devices counted as working; this list starts empty, while the message list and the
        /// per-device state map below start null until a deriving controller assigns them.
        /// </summary>
        protected List<BRIRERELRobotDeviceType> WorkingDeviceList = new List<BRIRERELRobotDeviceType>();
        protected List<int> WorkingDeviceMessageList;
        protected Dictionary<BRIRERELRobotDeviceType, List<int>> mWorkingDeviceState;

        /// <summary>
        /// Player ids are laid out in blocks of 16 / teamCount per team, so the team is the block the
        /// id falls in: with 2 teams ids 0-7 are team 0 and 8-15 team 1. An unset count or id (-1)
        /// gives -1.
        /// </summary>
        public static int GetTeamID(int teamCount, int id)
        {
            // Both guards share the -1 result, so a caller can't tell an unset team count from an
            // unset id; a team count of 1 puts every id from 0 to 15 in team 0.
            if (teamCount <= 0 || id < 0)
            {
                return -1;
            }
            // Both steps use integer division: with 4 teams the block size is 16 / 4 = 4, so id 9
            // gives 9 / 4 = 2.
            return id / (16 / teamCount);
        }

        /// <summary>
        /// Read-only queries on the link and the gimbal attitude; GimbalControlMode is the one
        /// property a caller can both read and set.
        /// </summary>
        public abstract bool IsConnect();
        public abstract LinkMode GetLinkMode();
        public abstract GimbalAttitude GetGimbalAttitude();
        public abstract int GimbalControlMode { get; set; }

        /// <summary>
        /// Connection setup and Wi-Fi settings: CreateConnect takes a search string and a scene
        /// name, and the Wi-Fi calls take the SSID, password or country code as plain text.
        /// </summary>
        public abstract void CreateConnect(string search, string scene);
        public abstract void SendWifiSSID(string ssid);
        public abstract void SendWifiPassword(string password);
        public abstract void SendWifiReboot();
        public abstract void SendRebootDevice();
        public abstract void SendCountryCode(string countryCode);

        /// <summary>
        /// AddListener and RemoveListener take the same key, callback and owner object, so a
        /// removal names the subscription it ends; GetAvailableValue and PullValue take only a key
        /// and a callback.
        /// </summary>
        public abstract void AddListener(BRIRERELKeys key, BaseEventMachine.OnEvent callback, object listener);
        public abstract void RemoveListener(BRIRERELKeys key, BaseEventMachine.OnEvent callback, object listener);
        public abstract void GetAvailableValue(BRIRERELKeys key, BaseEventMachine.OnEvent callback);
        public abstract void PullValue(BRIRERELKeys key, BaseEventMachine.OnEvent callback);

        /// <summary>
        /// Stick input goes as four floats with a flag for each side; ctrlMode and reserved default
        /// to 0, and SendFire's isFromRecorder also defaults to 0.
        /// </summary>
        public abstract void SendPose(float lv, float lh, float rv, float rh, bool isLeftCtl, bool isRightCtl, ulong ctrlMode = 0, ulong reserved = 0);
        public abstract void SendFire(long id, int isFromRecorder = 0);
        /// <summary>
        /// The arm pose sends up to four channel values with a validity flag each for x, y, z and
        /// the claw; calibrate, install, uninstall and mode changes report their outcome as a bool
        /// through the callback.
        /// </summary>
        public abstract void SendRobotArmPose(bool valid_x, bool valid_y, bool valid_z, bool valid_claw, bool mode, float chanel1, float chanel2, float chanel3, float chanel4);
        public abstract void SendRoboticArmCalibrate(Action<bool> callback);
        public abstract void SendRoboticArmInstall(int mainServoID, int viceServoID, Action<bool> callback);
        public abstract void SendRoboticArmUnInstall(Action<bool> callback);
        public abstract void SendRoboticArmControlMode(BRIRERELArmControlMode mode, Action<bool> callback);
        public abstract void SendDeviceLEDColor(BRIRERELRobotDeviceType deviceType, DJILEDColorParamValue colorParamValue);
        public abstract void SendInfraredRay(int skillID);
        public abstract void SendCameraDigitalZoom(long zoom, bool isSmooth);

        /// <summary>
        /// SendBattleBegin takes the same team count and player id pair that GetTeamID turns into a
        /// team.
        /// </summary>
        public abstract void SendBattleBegin(int teamNum, int playerID);
        public abstract void SendBattleEnd(int result);
        public abstract void SendBattleConfigSkillTable();

        /// <summary>
        /// Colours are Unity Colors; a single armor LED is chosen by BRIRERELArmorLED and given a
        /// ushort time along with its colour.
        /// </summary>
        public abstract void SendRobotColor(Color color);
        public abstract void SendRobotHeadLightBrightness(float brightness);
        public abstract void SendLEDColor(BRIRERELArmorLED deviceID, ushort time, Color color);
        public abstract void SendLEDClose(BRIRERELArmorLED deviceID);
        public abstract void SendLEDReset();

        /// <summary>
        /// Gimbal moves take an integer angle or speed plus an axis; the relative and absolute
        /// angle moves also take a float duration.
        /// </summary>
        public abstract void SendGimbalReset();
        public abstract void SendGimbalSpeedPose(int speed, int axis);
        public abstract void SendGimbalAnglePose(int angle, int axis, float duration);
        public abstract void SendGimbalAbsoluteAnglePose(int angle, int axis, float duration);
        public abstract void SendStopGimbal();

        /// <summary>
        /// SendUnderpanControlMode's callback is a plain Action, unlike the Action&lt;bool&gt; used
        /// elsewhere, and defaults to null.
        /// </summary>
        public abstract void SendUnderpanControlMode(ControlMode mode, Action sucessCallBack = null);
        public abstract void SendUnderpanMode(UnderpanMode mode);
        public abstract void SendUnderpanMove(float speedX, float speedY, float speedZ);
        public abstract void SendUnderpanPosition(float pX, float pY, float pYaw);
        public abstract void SendUnderpanStop();

        /// <summary>
        /// The custom skill start and stop callbacks default to null, while SendRunScript requires
        /// its callback.
        /// </summary>
        public abstract void SendWaterGunFire(int times);
        public abstract void SendCustomSkill(Action<bool> sucessAction = null);
        public abstract void StopCustomSkill(Action<bool> sucessAction = null);
        public abstract string GetRunningSkillKey();
        public abstract void SendRunScript(string key, string sign, bool start, Action<bool> callback);

        public abstract void SetRobotState(RobotState robotState);
        public abstract void SendKill();

        /// <summary>
        /// Detection enable lets its callback default to null, while auto-aim confirmation and
        /// follow tracking require one.
        /// </summary>
        public abstract void SendDetectionEnable(BRIRERELDetectionType type, Action<bool> callback = null);
        public abstract void SendUserConfirmAutoAim(BRIRERELDetectionType type, bool isActive, Action<bool> callback);
        public abstract void SendAutoFollowTracking(Vector2 point, Action<bool> callback);
        public abstract void SendVisionTrackingDistance(float value);

        /// <summary>
        /// Accessors for the working-device data whose protected fields are declared above.
        /// </summary>
        public abstract List<BRIRERELRobotDeviceType> GetWorkingDeviceIDList();
        public abstract Dictionary<BRIRERELRobotDeviceType, List<int>> GetWorkingDeviceState();
        public abstract List<int> GetWorkingDeviceMessageList();

        public abstract void TakePhoto();
        public abstract void StartRecordVideo();
        public abstract void StopRecordVideo();

        public abstract void SendEscEncodingFlag(int flag);
        public abstract void SendAddressing(BRIRERELRobotDeviceType deviceType, BRIRERELAddressingParamValue addressingParamValue, Action<bool> callback);
        public abstract void SendMainControllerWheelSpeed(BRIRERELChassisWheelSpeedParamValue value);
        public abstract void SendVideoResolution(int type);
        public abstract void SendAntiFlicker(int type);
        public abstract void SendAudio(bool value);
        public abstract void SendFirmwareUpgrade();
        public abstract void SendSDCardFormat();
        public abstract void SendCurrState(BRIRERELAppPage state, BRIRERELAppScene scene);
        /// <summary>
        /// GetCurrState returns only the page; the scene passed to SendCurrState has no getter
        /// here.
        /// </summary>
        public abstract BRIRERELAppPage GetCurrState();

        public abstract void SendSystemSafeMode(BRIRERELSystemSafeMode mode);
        public abstract void SendControlClaw(float claw, float height);
        public abstract void SendArmorEnterResetID();
        public abstract void SendArmorCancelResetID();
        public abstract void SendArmorResetIDSkip();
        public abstract void SendGamePadParameter(BRIRERELKeys key, BRIRERELParamValue paramValue);

        public abstract void SendJudgeConfiguration(string value, Action<bool> callback);
        public abstract void SendBattleInfo(string value, Action<bool> callback);
        public abstract void SendSightRect(Vector2 value);
        public abstract void SendDeviceSpeakerLanguage(COMMON.BRIRERELLanguageType value);
        public abstract void SendDeviceSpeakerVolumn(long value);
        public abstract void SendSystemChassisSpeedLevel(long value);
        public abstract void SendSystemChassisParam(BRIRERELKeys key, float value);
        public abstract void SendAutoBackWhenDisconnect(bool value);
        public abstract void SendAcceleratorInfo(float x, float y, float z);
        public abstract void SendGyroRotationRate(float x, float y, float z);
        public abstract void SendGyroAttitudeAngle(float x, float y, float z);
        public abstract void EnableAccelerometerInfoPush(bool enable);
        public abstract void EnableGyroAttitudeAnglePush(bool enable);
        public abstract void EnableGyroRotationRatePush(bool enable);
        public abstract void SendRobomasterSystemBarrelCoolDown();
        public abstract void RobomasterSystemResetBarrelOverheat();
        public abstract void StartGimbalAutoCalibrate(Action<bool> callback);
        public abstract void StartMainControllerIMUCalibrate(Action<bool> callback);
        public abstract void StopMainControllerIMUCalibrate(Action<bool> callback);
        public abstract void SendRobomasterSystemFunctionEnable(BRIRERELFunctionEnableParamValue pFunctionEnableParam);
        public abstract void SendRobotShutdown(Action<bool> callback);
        public abstract void SendwifiChannelSelectionMode(BRIRERELWiFiChannelSelectionMode mode);
        public abstract void SendWiFiLinkSNRPushEnabled(bool value);
        public abstract void SendWiFiLinkCurrentChannelNumber(long value);

        /// <summary>
        /// SetLowPowerConsumption switches the mode with time defaulting to 300, and
        /// SetLowPowerConsumptionEnterOrExit enters or leaves it; both callbacks default to null.
        /// </summary>
        public abstract void SetLowPowerConsumption(bool isOn, int time = 300, Action<bool> callback = null);
        public abstract void SetLowPowerConsumptionEnterOrExit(bool isEnter, Action<bool> callback = null);
        public abstract void SendCustomUIFunctionEventInfo(BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue);
    }
}
