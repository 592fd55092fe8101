/*
 * Shows one-time tutorial prompts the first time the user reaches certain milestones, using
 * StatisticManager counters as the record of which prompts were shown. start registers the
 * milestone handlers and removes them again when all nine counters read by CheckCompleted are
 * already positive, while the reset handler stays registered. Each milestone handler acts only
 * when its counter is zero, then counts it and opens the tutorial view through
 * OnShowModuleTutorial. Flags set by view open and close, connection and skill events gate some
 * milestones; the move-and-control prompt, for instance, needs both the single-player view open
 * and a connected robot.
 */
using LOGIC;
using UnityEngine;
using BRIREREL.Foundations;

namespace Module.Tutorial.System{
    public class SystemTutorial : ISystem
    {
        /// <summary>
        /// Set and cleared by view open and close events; gates the connection and fire milestones.
        /// </summary>
        private bool isSinglePlayerViewOpen = false;
        private bool isSettingViewOpen = false;
        /// <summary>
        /// Last connection state seen; OnRobotIsConnect compares against it so it reacts only to a
        /// change from disconnected to connected.
        /// </summary>
        private bool isRobotConnect =false;
        /// <summary>
        /// Tells OnResetTutorial whether the milestone handlers must be removed before they are
        /// added again.
        /// </summary>
        private bool isRegisteredEvents = false;
        /// <summary>
        /// True while the custom skill is in use, as reported by OnSingleRobotBuff; fire events
        /// during that time do not count toward the shooting milestones.
        /// </summary>
        private bool isSingleCustomSkillRunning = false;

        public void start()
        {
            // The reset handler is registered apart from the milestone handlers, so a reset still
            // works after those handlers were dropped as completed.
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_ResetTutorial, OnResetTutorial);
            RegisterEvents();

            // Completion is checked only at start; later in the session each handler's zero check
            // keeps its prompt from repeating.
            if(CheckCompleted()){
                UnRegisterEvents();
            }
        }

        public void stop()
        {
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_ResetTutorial, OnResetTutorial);
        }

        public void update()
        {
            
        }

        //注册事件
        private void RegisterEvents()
        {
            COMMON.EventMachine.Register(Module.SinglePlayer.SPEventID.Event_UI2RobotCustomSkill, OnSingleCustomSkill);
            COMMON.EventMachine.Register(Module.SinglePlayer.SPEventID.Event_UI2AutoFollow, OnSingleTracking);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_UIView_Open, OnUIViewOpen);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_UIView_Close, OnUIViewClose);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotFire, OnSingleRobotFire);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RoboticArmControlPanel, OnRoboticArmControlPanel);
            COMMON.EventMachine.Register(Module.SinglePlayer.SPEventID.Event_RobotBuff, OnSingleRobotBuff);
            COMMON.EventMachine.Register(Module.GamePadStatus.GamePadEventID.Event_UIOpenStatusType, OnGamePadConnect);

            // Must stay paired with UnRegisterEvents: every handler added here needs an Unregister
            // there with the same event id and delegate.
            isRegisteredEvents = true;
        }

        //反注册事件
        private void UnRegisterEvents()
        {
            COMMON.EventMachine.Unregister(Module.SinglePlayer.SPEventID.Event_UI2RobotCustomSkill, OnSingleCustomSkill);
            COMMON.EventMachine.Unregister(Module.SinglePlayer.SPEventID.Event_UI2AutoFollow, OnSingleTracking);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_UIView_Open, OnUIViewOpen);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_UIView_Close, OnUIViewClose);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotFire, OnSingleRobotFire);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RoboticArmControlPanel, OnRoboticArmControlPanel);
            COMMON.EventMachine.Unregister(Module.SinglePlayer.SPEventID.Event_RobotBuff, OnSingleRobotBuff);
            COMMON.EventMachine.Unregister(Module.GamePadStatus.GamePadEventID.Event_UIOpenStatusType, OnGamePadConnect);

            isRegisteredEvents = false;
        }

        //检测教程是否完成
        private bool CheckCompleted()
        {
            // All nine counters must be positive, including both shooting counters, while
            // OnSingleRobotFire counts only the one that matches the current gun setting.
            return COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleShootInfrared)  > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleShootWaterGun) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleCustomSkill) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleTracking) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleMoveAndControl) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleRoboticArmControl) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.GamePadConnect) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.EnterBattle) > 0 &&
                    COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.EnterMenuPatch) > 0;
        }

        //响应重置教程指令
        private void OnResetTutorial(params object[] args)
        {
            // Counters are zeroed first, so the re-registered handlers treat every milestone as
            // not yet shown.
            ResetTool();
            // Handlers that are still registered are removed before being added, so the add never
            // lands on top of an existing registration.
            if (isRegisteredEvents)
            {
                UnRegisterEvents();
                RegisterEvents();
            }
            else
            {
                RegisterEvents();
            }
        }

        //重置
        private void ResetTool()
        {
            // Zeroes fifteen counters: the nine that CheckCompleted reads plus six guide counters
            // that this class never checks.
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleShootInfrared, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleShootWaterGun, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleCustomSkill, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleTracking, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleMoveAndControl, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleRoboticArmControl, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.EnterBattle, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.EnterMenuPatch, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.GamePadConnect, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleChallengeShootGuide, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.SingleChallengeRaceGuide, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.BattleRaceGuide, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.BattleArenaGuide, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.AudioRecordClickGuide, 0);
            COMMON.StatisticManager.Set(COMMON.StatisticType.AudioRecordLongPressGuide, 0);
        }

        /********************** 功能教程状态点 **********************/
        //响应机器人连接事件
        private void OnRobotIsConnect(params object[] args)
        {
            bool res = (bool)args[0];
            // Acts only on a change from disconnected to connected while the single-player view is
            // open. E.g. view open, isRobotConnect false, event true: the prompt is shown and
            // counted, then isRobotConnect becomes true, so a repeated true event does nothing.
            if (isSinglePlayerViewOpen && !isRobotConnect && res)
            {
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleMoveAndControl) == 0)
                {
                    OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleMoveAndControl);
                    COMMON.StatisticManager.Count(COMMON.StatisticType.SingleMoveAndControl);
                }
            }
            // Updated on every event, true or false, so a disconnect re-arms the transition check.
            isRobotConnect = res;
        }

        //响应开火事件
        private void OnSingleRobotFire(params object[] args)
        {
            // Shots fired while the settings view is open or during a custom skill are ignored for
            // the tutorial.
            if (isSinglePlayerViewOpen && !isSettingViewOpen && !isSingleCustomSkillRunning)
            {
                // A configured Gun value of 1 selects the infrared milestone; any other value
                // selects the water gun.
                if (COMMON.ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value") == 1)
                {
                    if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleShootInfrared) == 0)
                    {
                        COMMON.StatisticManager.Count(COMMON.StatisticType.SingleShootInfrared);
                        OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleShootInfrared);
                    }
                }
                else
                {
                    if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleShootWaterGun) == 0)
                    {
                        COMMON.StatisticManager.Count(COMMON.StatisticType.SingleShootWaterGun);
                        OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleShootWaterGun);
                    }
                }
            }
        }

        //响应自定义技能事件
        private void OnSingleCustomSkill(params object[] args)
        {
            // Only a true first argument counts as a triggered skill; false is ignored.
            if(((bool)args[0])){
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleCustomSkill) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.SingleCustomSkill);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleCustomSkill);
                }
            }
        }

        //响应自动跟随事件
        private void OnSingleTracking(params object[] args)
        {
            if(((bool)args[0])){
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleTracking) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.SingleTracking);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleTracking);
                }
            }
        }

        //响应UI界面打开事件
        private void OnUIViewOpen(params object[] args)
        {
            COMMON.ModuleType moduleType = (COMMON.ModuleType)args[0];
            // Battle and menu views each show their own prompt the first time they open; the
            // single-player and settings branches also record that the view is open, which other
            // handlers read.
            if (moduleType == COMMON.ModuleType.MT_Battle)
            {
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.EnterBattle) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.EnterBattle);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_Battle, COMMON.StatisticType.EnterBattle);
                }
            }
            else if (moduleType == COMMON.ModuleType.MT_Menu)
            {
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.EnterMenuPatch) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.EnterMenuPatch);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_Menu, COMMON.StatisticType.EnterMenuPatch);
                }
            }
            else if (moduleType == COMMON.ModuleType.MT_SinglePlayer)
            {
                isSinglePlayerViewOpen = true;
                // Covers a robot that connected before the view opened, a case OnRobotIsConnect
                // does not catch because the view flag was still false then.
                if (isRobotConnect)
                {
                    if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleMoveAndControl) == 0)
                    {
                        OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleMoveAndControl);
                        COMMON.StatisticManager.Count(COMMON.StatisticType.SingleMoveAndControl);
                    }
                }
            }else if(moduleType == COMMON.ModuleType.MT_Setting){
                isSettingViewOpen = true;
            }
        }

        //响应UI界面关闭事件
        private void OnUIViewClose(params object[] args)
        {
            COMMON.ModuleType moduleType = (COMMON.ModuleType)args[0];
            // Only single-player and settings closes change state, since only those views have
            // flags to clear.
            if (moduleType == COMMON.ModuleType.MT_SinglePlayer)
            {
                isSinglePlayerViewOpen = false;
            }else if(moduleType == COMMON.ModuleType.MT_Setting){
                isSettingViewOpen = false;
            }
        }

        //响应机器人技能事件
        private void OnSingleRobotBuff(params object[] args)
        {
            int type = (int)args[0];
            bool isUse = (bool)args[1];
            int cd = (int)args[2];
            // Only the custom skill type updates the flag; isUse true marks the skill running and
            // false lets fire milestones count again.
            if (type == (int)Module.SystemSkill.RobotSkillType.CustomSkill)
            {
                isSingleCustomSkillRunning = isUse;
            }

        }

        private void OnGamePadConnect(params object[] args)
        {
            Module.GamePadStatus.GamePadStatusType GamePadStatus = (Module.GamePadStatus.GamePadStatusType)args[0];
            // Only the connected status counts; other gamepad states leave the counter untouched.
            if (GamePadStatus == Module.GamePadStatus.GamePadStatusType.GamePadConnected)
            {
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.GamePadConnect) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.GamePadConnect);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_GamePadStatus, COMMON.StatisticType.GamePadConnect);
                }
            }

        }

        private void OnRoboticArmControlPanel(params object[] args)
        {
            // A true first argument triggers the arm-control milestone; false is ignored.
            if(((bool)args[0])){
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.SingleRoboticArmControl) == 0)
                {
                    COMMON.StatisticManager.Count(COMMON.StatisticType.SingleRoboticArmControl);
                    OnShowModuleTutorial(COMMON.ModuleType.MT_SinglePlayer, COMMON.StatisticType.SingleRoboticArmControl);
                }
            }
        }

        //打开显示教程界面提示
        private void OnShowModuleTutorial(COMMON.ModuleType moduleType, COMMON.StatisticType statisticType)
        {
            // Opens the tutorial view only when it does not exist yet, so no second instance is
            // created; the statistic type is then sent with TutorialViewOpen in either case.
            if (!UI.UIViewRoot.Instance.ViewIsExist(COMMON.ModuleType.MT_Tutorial))
            {
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, COMMON.ModuleType.MT_Tutorial);
            }
            else
            {
                Debuger.Log("log_ver1.0", "OnShowModuleTutorial MT_Tutorial已存在");
            }
            COMMON.EventMachine.SendEvent(TutorialEventID.TutorialViewOpen, statisticType);
        }
    }
}
