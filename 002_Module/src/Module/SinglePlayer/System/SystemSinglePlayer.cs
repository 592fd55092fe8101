/*
 * Runs the single-player training session as a state machine that moves from Initialize through
 * Ready into Play, and on request into End, with None as the resting state used on shutdown. start
 * opens the module's UI and builds the machine, update ticks it, and stop switches it to None
 * before closing the UI and deleting the module's cache data. The states share the owning
 * instance: Initialize creates mController, and Ready and Play then use it to push configuration
 * and commands to the robot. Play keeps mRoot so its event handlers can reach that controller.
 * Play bridges two event sources, relaying robot listener callbacks onto EventMachine events for
 * the UI and turning UI events into controller calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MathEx;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using COMMON;
using Base.CONTROL;
using Base.TOOL;

namespace Module.SinglePlayer.System
{
    public class SystemSinglePlayer : ISystem
    {
        /// <summary>
        /// Created in start. Every state reaches it through the root to switch states, and its
        /// current state decides which handlers are live.
        /// </summary>
        protected StateMachine<SystemSinglePlayer> mStateMachine;
        /// <summary>
        /// Null until StateInitialize.Enter assigns it from ControllerFactory. Ready and Play rely
        /// on it being set, which holds because Initialize is the starting state.
        /// </summary>
        protected IControl mController;

        /// <summary>
        /// Evaluated once when the instance is constructed, so a later change to
        /// GlobeValue.IsSimulator does not change which controller Initialize requests.
        /// </summary>
        ConnectMode mode = GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real;
        /// <summary>
        /// Parent for per-session data such as the Ready countdown entry; stop passes it to
        /// DataPool.DeleteChild.
        /// </summary>
        Data mCacheData = DataPool.CreateChildData("SinglePlayerModul", 0);

        /// <summary>
        /// Must run before update or stop, since both use mStateMachine and it is only created
        /// here.
        /// </summary>
        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_SinglePlayer);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_SinglePlayer);

            // The machine is bound to this instance, so each state's Enter, Execute and Exit
            // receive it as root.
            mStateMachine = new StateMachine<SystemSinglePlayer>(this);

            // Registers the five states and makes Initialize current. RegisterStates is virtual,
            // so an override must add the states and set a starting state itself.
            RegisterStates();
        }

        public void update()
        {
            // Ticks whichever state is current. Initialize and Ready hand off to their successor
            // from Execute, so the session reaches Play after those two Execute calls.
            mStateMachine.Update();
        }

        public void stop()
        {
            // Switching to None takes the machine out of its current state; from Play this means
            // Exit removes every handler and relocks the robot before the UI closes and the cache
            // data is deleted.
            mStateMachine.ChangeState(State.None);

            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_SinglePlayer);
            DataPool.DeleteChild(mCacheData);
        }

        /// <summary>
        /// Keys for the registered states. Their order here does not drive transitions; each state
        /// names its successor explicitly.
        /// </summary>
        private enum State
        {
            Initialize,
            Ready,
            Play,
            End,
            None,
        }

        protected virtual void RegisterStates()
        {
            mStateMachine.Add(State.Initialize, new StateInitialize());
            mStateMachine.Add(State.Ready, new StateReady());
            mStateMachine.Add(State.Play, new StatePlay());
            mStateMachine.Add(State.End, new StateEnd());
            mStateMachine.Add(State.None, new StateNone());

            // Initialize must come first because it is the state that creates mController.
            mStateMachine.SetCurrentState(State.Initialize);
        }

        /// <summary>
        /// Opens the robot link and moves to Ready on its first Execute.
        /// </summary>
        class StateInitialize : BRIREREL.Foundations.State<SystemSinglePlayer>
        {
            public override void Enter(SystemSinglePlayer root)
            {
                COMMON.Loading.SetValue(1);

                // The controller kind follows mode: simulator builds get the UnReal connection,
                // all others the Real one.
                root.mController = ControllerFactory.GetControl(root.mode);
                root.mController.CreateConnect("VirtualRobot", "Unreal Tournament");
            }

            public override void Execute(SystemSinglePlayer root)
            {
                root.mStateMachine.ChangeState(State.Ready);
            }
        }

        /// <summary>
        /// Announces the ready phase, pushes judge and display settings, and warns when no robot is
        /// linked, then hands off to Play.
        /// </summary>
        class StateReady : BRIREREL.Foundations.State<SystemSinglePlayer>
        {
            /// <summary>
            /// Each Enter creates a fresh child entry under the root's cache data, starting at 2f.
            /// </summary>
            Data mTimmerData;

            public override void Enter(SystemSinglePlayer root)
            {
                mTimmerData = root.mCacheData.CreatChildData("ReadyTimmer", 2f);

                EventMachine.SendEvent(SPEventID.Event_StateReady);

                // Read as an int from the single-player configuration table and forwarded
                // unchanged. Play keeps this value current through OnBloodEnable.
                int bloodCalcEnable = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value");

                EventMachine.SendEvent(SPEventID.Event_BloodEnable, bloodCalcEnable);

                // Sends the current assisted-driving setting; Play later follows changes to it
                // through OnAssistedDrivingEnable.
                EventMachine.SendEvent(SPEventID.Event_AssistedDrivingEnable, SettingManager.GetValue<bool>("Display", "AssistedDriving"));

                // The connection check only decides the prompt and the statistic. The
                // configuration below is sent whether or not the robot is linked.
                if (root.mController.IsConnect())
                {
                    StatisticManager.Count(StatisticType.SinglePlayerConnected);
                }
                else
                {
                    // Confirming the prompt opens the connection module's UI. The second action is
                    // null, so the other choice runs no code here.
                    InfoShow.ShowSelectPrompt(
                    Languages.GetTextByKey("single_device_not_connect"),
                    () =>
                    {
                        EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
                    }, null,
                    Languages.GetTextByKey("common_popup_normal"),
                    "",
                    Languages.GetTextByKey("setting_connect_desc"));

                    StatisticManager.Count(StatisticType.SinglePlayerNotConnected);
                }

                Debuger.Log("log_ver1.0", "下发配置表");
                // The reply callback is empty, so the result of sending the table is ignored.
                root.mController.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.SinglePlayer), (value) => { });
                // Tells the robot the app is on the game page in the training scene. Play repeats
                // this whenever the robot reconnects or the Gun setting changes.
                root.mController.SendCurrState(BRIRERELAppPage.GAME, BRIRERELAppScene.TRAINING);
            }

            public override void Execute(SystemSinglePlayer root)
            {
                root.mStateMachine.ChangeState(State.Play);
            }
        }

        /// <summary>
        /// Live session state. It owns all robot and UI event wiring between Enter and Exit, and
        /// tracks the robot's HP for display.
        /// </summary>
        class StatePlay : BRIREREL.Foundations.State<SystemSinglePlayer>
        {
            /// <summary>
            /// Stored on Enter because the handlers receive only their argument arrays, not the
            /// root.
            /// </summary>
            SystemSinglePlayer mRoot;

            Data mCameraDigitalZoomData;

            /// <summary>
            /// Defaults that apply until the robot reports real values. Enter asks for current and
            /// total HP right after registering the listeners.
            /// </summary>
            int mLive = 1200;
            int mMaxLive = 1200;

            /// <summary>
            /// The setter only clamps from above: with a maximum of 1200, assigning 1500 stores
            /// 1200. Every set publishes current and maximum as floats.
            /// </summary>
            int Live
            {
                get
                {
                    return mLive;
                }

                set
                {
                    mLive = Mathf.Min(value, mMaxLive);
                    EventMachine.SendEvent(CommonEventID.Event_RobotHPChange, (float)mLive, (float)mMaxLive);
                }
            }

            /// <summary>
            /// Setting the maximum does not re-clamp mLive. Lowering it from 1200 to 800 leaves
            /// mLive at 1200 until the next Live assignment clamps it.
            /// </summary>
            int MaxLive
            {
                get
                {
                    return mMaxLive;
                }

                set
                {
                    mMaxLive = value;
                    EventMachine.SendEvent(CommonEventID.Event_RobotHPChange, (float)mLive, (float)mMaxLive);
                }
            }
            /// <summary>
            /// Last fire flag received from the UI through OnControl.
            /// </summary>
            bool mIsFire = false;

            public override void Enter(SystemSinglePlayer root)
            {
                mRoot = root;

                EventMachine.SendEvent(SPEventID.Event_StatePlay);
                // Calls the handlers directly with the current link and gimbal status, so the
                // robot and UI start in sync even if no change notification arrives.
                OnRobotConnect(root.mController.IsConnect());
                OnGimbalConnection(root.mController.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));

                // Each Register here has a matching Unregister in Exit. Keep the two lists paired
                // when adding a handler.
                EventMachine.Register(SPEventID.Event_UIControl, OnControl);
                EventMachine.Register(SPEventID.Event_UIVisionDistance, OnVisionDistance);
                EventMachine.Register(SPEventID.Event_UIEnd, OnEnd);
                EventMachine.Register(SPEventID.Event_RobotRevied, OnRobotRevied);
                EventMachine.Register(SPEventID.Event_UI2RobotCameraDigitalZoom, OnRobotCameraDigitalZoom);
                EventMachine.Register(SPEventID.Event_UI2RobotCameraMode, OnSetCameraMode);
                EventMachine.Register(SPEventID.Event_UI2RobotCustomSkill, OnCustomSkill);
                EventMachine.Register(SPEventID.Event_UI2RobotControlClaw, OnControlClaw);
                EventMachine.Register(SPEventID.Event_UI2Pause, OnPause);
                EventMachine.Register(SPEventID.Event_UI2AutoFollow, OnAutoFollow);

                // Passing this as the owner matches the RemoveListener calls in Exit, which use
                // the same key, handler and owner for each of the fourteen listeners.
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnSendArmorUnderAttack, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, OnRobotInfraredRayHited, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELVisionLaserPosition, OnRobotLaserPositionUpdate, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnCustomSkillStateUpdate, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnRobomasterClawConnection, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRobomasterArmConnection, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELGimbalConnection, OnGimbalConnection, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, OnVisionMarkerRunningStatus, this);
                root.mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, OnRobotBuffActive, this);

                //HP
                root.mController.GetAvailableValue(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP);
                // Pulls the current values through the same handlers the listeners use, so Live
                // and MaxLive update the same way by either path.
                root.mController.GetAvailableValue(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP);

                //Setting
                root.mController.GimbalControlMode = SettingManager.GetValue<int>("Control", "Controller");

                // Zoom is reset to 100 with the second flag false, unlike
                // OnRobotCameraDigitalZoom, which passes true for UI-driven changes.
                root.mController.SendCameraDigitalZoom(100, false);
                // Unlocks driving and firing for play. Exit locks both again and switches safe
                // mode to CAMP.
                root.mController.ControlLock = false;
                root.mController.GunLock = false;
                root.mController.SendSystemSafeMode(BRIRERELSystemSafeMode.DISABLE);
                root.mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeNone);

                // Configuration listeners: Gun and OverheatIncrease resend the judge table to the
                // robot, and BloodCalcEnable is relayed to the UI. Exit stops all three.
                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value").StartListener(OnControlGunype);
                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value").StartListener(OnBloodEnable);
                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value").StartListener(OnOverheatIncrease);

                SettingManager.GetSettingData("Control", "Controller").StartListener(OnControlGimbalTypeChange);
                SettingManager.GetSettingData("Display", "RobotColor").StartListener(OnLightColorChange);
                SettingManager.GetSettingData("Display", "AssistedDriving").StartListener(OnAssistedDrivingEnable);

                // Exit does not restore the frame rate, so it stays at 60 after the session ends.
                Application.targetFrameRate = 60;
            }

            /// <summary>
            /// Undoes Enter in the same groups: UI handlers, robot listeners, robot locks, then
            /// settings listeners. It leaves the robot locked in CAMP safe mode.
            /// </summary>
            public override void Exit(SystemSinglePlayer root)
            {
                EventMachine.Unregister(SPEventID.Event_UIControl, OnControl);
                EventMachine.Unregister(SPEventID.Event_UIVisionDistance, OnVisionDistance);
                EventMachine.Unregister(SPEventID.Event_UIEnd, OnEnd);
                EventMachine.Unregister(SPEventID.Event_RobotRevied, OnRobotRevied);
                EventMachine.Unregister(SPEventID.Event_UI2RobotCameraDigitalZoom, OnRobotCameraDigitalZoom);
                EventMachine.Unregister(SPEventID.Event_UI2RobotCameraMode, OnSetCameraMode);
                EventMachine.Unregister(SPEventID.Event_UI2RobotCustomSkill, OnCustomSkill);
                EventMachine.Unregister(SPEventID.Event_UI2RobotControlClaw, OnControlClaw);
                EventMachine.Unregister(SPEventID.Event_UI2Pause, OnPause);
                EventMachine.Unregister(SPEventID.Event_UI2AutoFollow, OnAutoFollow);

                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnSendArmorUnderAttack, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, OnRobotInfraredRayHited, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELVisionLaserPosition, OnRobotLaserPositionUpdate, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnCustomSkillStateUpdate, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnRobomasterClawConnection, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRobomasterArmConnection, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELGimbalConnection, OnGimbalConnection, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, OnVisionMarkerRunningStatus, this);
                root.mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, OnRobotBuffActive, this);

                root.mController.SendCameraDigitalZoom(100, false);
                root.mController.ControlLock = true;
                root.mController.GunLock = true;
                root.mController.SendSystemSafeMode(BRIRERELSystemSafeMode.CAMP);
                root.mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeNone);

                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value").StopListener(OnControlGunype);
                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value").StopListener(OnBloodEnable);
                ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value").StopListener(OnOverheatIncrease);

                SettingManager.GetSettingData("Control", "Controller").StopListener(OnControlGimbalTypeChange);
                SettingManager.GetSettingData("Display", "RobotColor").StopListener(OnLightColorChange);
                SettingManager.GetSettingData("Display", "AssistedDriving").StopListener(OnAssistedDrivingEnable);
            }

            void OnControlGimbalTypeChange(object type)
            {
                // Unboxes straight to int, so the setting must hold a boxed int.
                mRoot.mController.GimbalControlMode = (int)type;
            }

            void OnLightColorChange(object colstr)
            {
                // The stored color is a string, converted by MathHelpers.String2Color before it is
                // sent.
                mRoot.mController.SendRobotColor(MathHelpers.String2Color((string)colstr));
            }

            void OnControlGunype(object type)
            {
                // Sends the whole single-player table rather than only the changed Gun entry, then
                // restates the page and scene.
                mRoot.mController.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.SinglePlayer), (value) => { });
                mRoot.mController.SendCurrState(BRIRERELAppPage.GAME, BRIRERELAppScene.TRAINING);
            }

            void OnBloodEnable(object type)
            {
                EventMachine.SendEvent(SPEventID.Event_BloodEnable, type);
            }

            void OnOverheatIncrease(object type)
            {
                Debuger.Log("log_ver1.0", "OverheatIncrease");
                // Unlike OnControlGunype, only the table is resent; page and scene are not
                // restated.
                mRoot.mController.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.SinglePlayer), (value) => { });
            }

            void OnAssistedDrivingEnable(object type)
            {
                Debuger.Log("log_ver1.0", "OnAssistedDrivingEnable");
                EventMachine.SendEvent(SPEventID.Event_AssistedDrivingEnable, type);
            }

            void OnControl(params object[] args)
            {
                // Caches the flag and maps it to 1 or 0 for SendFire. The second argument is 0 on
                // both paths.
                mIsFire = (bool)args[0];
                mRoot.mController.SendFire(mIsFire ? 1 : 0, 0);
            }

            void OnVisionDistance(params object[] args)
            {
                // args[0] must be a boxed float. A boxed double or int would make the unbox throw
                // InvalidCastException.
                mRoot.mController.SendVisionTrackingDistance((float)args[0]);
            }

            void OnEnd(params object[] args)
            {
                mRoot.mStateMachine.ChangeState(State.End);
            }

            void OnSetCameraMode(params object[] args)
            {
                // The UI sends the mode as an int, which is cast to CameraMode and set on the
                // shared virtual camera.
                int value = (int)args[0];
                VirtualCamera.Instance.Mode = (CameraMode)value;
            }

            void OnCustomSkill(params object[] args)
            {
                // args carries a start flag and an Action<bool> callback. The same callback goes
                // to either the start call or the stop call.
                bool start = (bool)args[0];
                Action<bool> callback = (Action<bool>)args[1];

                if (start)
                {
                    mRoot.mController.SendCustomSkill(callback);
                }
                else
                {
                    mRoot.mController.StopCustomSkill(callback);
                }
            }

            void OnControlClaw(params object[] args)
            {
                // Two boxed floats are passed through in order.
                mRoot.mController.SendControlClaw((float)args[0], (float)args[1]);
            }

            void OnPause(params object[] args)
            {
                // true locks robot control and false releases it; the gun lock is left unchanged.
                mRoot.mController.ControlLock = (bool)args[0];
            }

            void OnRobotBuffActive(params object[] args)
            {
                // fromSkill is only logged. The outgoing event reorders the others as buffID,
                // isActive, senderID.
                int senderID = (int)args[0];
                int buffID = (int)args[1];
                int fromSkill = (int)args[2];
                bool isActive = (bool)args[3];

                Debug.LogWarning("single -----> OnRobotBuffActive: senderID:" + senderID + ",buffID:" + buffID + ",fromSkill:" + fromSkill + ",isActive:" + isActive);
                EventMachine.SendEvent(SPEventID.Event_RobotBuff, buffID, isActive, senderID);
            }

            void OnRobomasterClawConnection(params object[] args)
            {
                bool isConnect = (bool)args[0];

                EventMachine.SendEvent(CommonEventID.Event_RobotClawConnect, isConnect);
            }

            void OnRobomasterArmConnection(params object[] args)
            {
                bool isConnect = (bool)args[0];

                EventMachine.SendEvent(CommonEventID.Event_RobotArmConnect, isConnect);
            }

            /// <summary>
            /// Also called from Enter with whether the gimbal is in the working device list.
            /// </summary>
            void OnGimbalConnection(params object[] args)
            {
                bool isConnect = (bool)args[0];

                EventMachine.SendEvent(CommonEventID.Event_RobotGimbalConnect, isConnect);
            }

            void OnAutoFollow(params object[] args)
            {
                // Toggles vision follow directly, without involving the controller.
                if ((bool)args[0])
                {
                    VisionFollow.Open();
                }
                else
                {
                    VisionFollow.Close();
                }
            }

            public void OnRobotCameraDigitalZoom(params object[] args)
            {
                int length = (int)args[0];
                // Forwards the UI zoom value with the flag true, whereas Enter and Exit reset it
                // to 100 with false.
                mRoot.mController.SendCameraDigitalZoom(length, true);
            }

            void OnRobotConnect(params object[] args)
            {
                // Only a connect does anything: the robot leaves safe mode, gets the judge table
                // and page, and is set to Revive. A disconnect is ignored here.
                if ((bool)args[0])
                {
                    mRoot.mController.SendSystemSafeMode(BRIRERELSystemSafeMode.DISABLE);
                    mRoot.mController.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.SinglePlayer), (value) => { });
                    mRoot.mController.SendCurrState(BRIRERELAppPage.GAME, BRIRERELAppScene.TRAINING);
                    mRoot.mController.SetRobotState(RobotState.Revive);
                }
            }

            void OnSendArmorUnderAttack(params object[] args)
            {
                int armorID = (int)args[0];
                int deductionHP = (int)args[1];
                int bulletType = (int)args[2];

                // Only the armor and the HP deduction are forwarded. Live changes only when the
                // robot reports its current HP.
                EventMachine.SendEvent(CommonEventID.Event_RobotBeHited, armorID, deductionHP);
            }

            public void OnRobotInfraredRayHited(params object[] args)
            {
                int shooterID = (int)args[0];
                int armorID = (int)args[1];
                int deductionNum = (int)args[2];

                // All three values are relayed in their incoming order.
                EventMachine.SendEvent(CommonEventID.Event_RobotInfraredRayHited, shooterID, armorID, deductionNum);
            }

            public void OnRobomasterSystemCurrentHP(params object[] args)
            {
                // The robot sends HP as a boxed float, so it is unboxed as float before the int
                // cast: 850.7f becomes 850. Casting the boxed value straight to int would throw.
                Live = (int)(float)args[0];
                Debuger.Log("log_ver1.0", "设置血量:" + Live);
            }

            public void OnRobomasterSystemTotalHP(params object[] args)
            {
                // Uses the same float-then-int unboxing. The UI receives the new maximum together
                // with the unchanged current value.
                MaxLive = (int)(float)args[0];
            }

            void OnRobotCameraDigitalZoomChange(params object[] args)
            {
                // The zoom factor arrives as a boxed int and is relayed unchanged.
                EventMachine.SendEvent(CommonEventID.Event_RobotCameraDigitalZoom, (int)args[0]);
            }

            void OnRobotLaserPositionUpdate(params object[] args)
            {
                // The position arrives as a boxed Vector2 and is relayed unchanged.
                EventMachine.SendEvent(CommonEventID.Event_RobotLaserPosition, (Vector2)args[0]);
            }

            public void OnGunFire(params object[] args)
            {
                // The boxed int argument is relayed to the UI as is.
                EventMachine.SendEvent(CommonEventID.Event_RobotFire, (int)args[0]);
            }

            public void OnRobotRevied(params object[] args)
            {
                // A revive requested by the UI uses ReviveWithWudi, unlike the plain Revive sent
                // on reconnect.
                mRoot.mController.SetRobotState(RobotState.ReviveWithWudi);
            }

            void OnCustomSkillStateUpdate(params object[] args)
            {
                BRIRERELScratchState state = (BRIRERELScratchState)args[0];
                string playerName = (string)args[1];
                string playerName_temp = (string)args[2];

                // The scratch state and both name strings are relayed in their incoming order.
                EventMachine.SendEvent(CommonEventID.Event_RobotCustomSkill, state, playerName, playerName_temp);
            }

            void OnVisionMarkerRunningStatus(params object[] args)
            {
                List<BRIRERELVisionRect> rectList = (List<BRIRERELVisionRect>)args[0];
                // Both UI events get the same list instance, so a change one receiver makes to it
                // is seen by the other.
                EventMachine.SendEvent(CommonEventID.Event_UIView_MarkerDebugrect, rectList);

                EventMachine.SendEvent(CommonEventID.Event_UIView_DrawMarkerRect, rectList);
            }
        }

        /// <summary>
        /// Only tells the logic layer to enter the menu; this state makes no state change of its
        /// own.
        /// </summary>
        class StateEnd : BRIREREL.Foundations.State<SystemSinglePlayer>
        {
            public override void Enter(SystemSinglePlayer root)
            {
                EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
            }
        }

        /// <summary>
        /// Empty state that stop uses as its resting target, so leaving Play runs its Exit without
        /// starting new work.
        /// </summary>
        class StateNone : BRIREREL.Foundations.State<SystemSinglePlayer>
        {
        }
    }
}
