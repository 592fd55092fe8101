/*
 * Runs the first-use guidance as a state machine that moves from start through DeviceActivation,
 * MotorAddress and AmorAddress to Finish, while end returns it to none. Event handlers write the
 * shared step table mSteps and the activation flag, and each state's Execute polls them to decide
 * when to advance. Each state's Enter saves its progress in the GuidanceStep statistic, so
 * OnEnterGuidance can resume from the saved step. start must be called before update because it
 * builds the state machine, and stop unregisters the same handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using BRIREREL;
using BRIREREL.Foundations;
using Base.CONTROL;
using Base.AppService;
using LOGIC;
using COMMON;
using AccountManager = Base.AppService.AccountManager;

namespace Module.Guidance.System
{
    public class SystemGuidance : ISystem
    {
        /// <summary>
        /// The default numbering applies (none 0, executing 1, success 2, failure 3) because
        /// OnGuidanceStep converts incoming ints into these values.
        /// </summary>
        enum StepState
        {
            none,
            executing,
            success,
            failure,
        }

        /// <summary>
        /// The numeric values match the GuidanceStep statistic that the states save (start 1
        /// through Finish 5). Reordering these members would break resuming in OnEnterGuidance and
        /// the step 3 or 4 check in OnRobotIsConnect.
        /// </summary>
        public enum state
        {
            none,
            start,
            DeviceActivation,
            MotorAddress,
            AmorAddress,
            Finish,
            end,
        }

        /// <summary>
        /// Holds the last value of GlobeValue.IsInGuidanceState that update acted on, so update can
        /// detect changes from frame to frame.
        /// </summary>
        bool mOldIsInGuidanceState = false;
        /// <summary>
        /// Set when an activation request arrives. StateStart branches to activation on it, and
        /// StateDeviceActivation moves on when it is false.
        /// </summary>
        bool mIsNeedDeviceActivation = false;
        StateMachine<SystemGuidance> mStateMachine;

        /// <summary>
        /// Maps a step name to its reported state. The states read it with the indexer, so the five
        /// keys that InitilizeStep fills must be present, or the read throws.
        /// </summary>
        Dictionary<string, StepState> mSteps = new Dictionary<string, StepState>(); 

        public void start()
        {
            // InitilizeState runs before any handler is registered, because the handlers call into
            // mStateMachine.
            InitilizeState();
            EventMachine.Register(CommonEventID.Event_Logic_EnterGuidance, OnEnterGuidance);
            EventMachine.Register(CommonEventID.Event_GuidanceStep, OnGuidanceStep);
            EventMachine.Register(GuidanceEventID.EventID_UI2GuidanceActive, OnGuidanceActive);
            EventMachine.Register(GuidanceEventID.EventID_UI2GuidanceState, OnChangeGuidanceState);
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            EventMachine.Register(CommonEventID.Event_NeedDeviceAction, OnNeedDeviceAction);
            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
        }

        public void update()
        {
            // While upgrading, the change is not consumed, so it is handled once upgrading ends. A
            // change to false is only recorded here; StateEnd's Exit sends the false event.
            if (GlobeValue.IsInGuidanceState != mOldIsInGuidanceState && !GlobeValue.IsInUpgrading)
            {
                //引导状态出现改变时，通知系统执行特殊处理
                mOldIsInGuidanceState = GlobeValue.IsInGuidanceState;
                if (GlobeValue.IsInGuidanceState)
                {
                    EventMachine.SendEvent(CommonEventID.Event_Logic_Guidance, true);
                }
            }

            //状态机更新
            mStateMachine.Update();
        }

        public void stop()
        {
            EventMachine.Unregister(CommonEventID.Event_Logic_EnterGuidance, OnEnterGuidance);
            EventMachine.Unregister(CommonEventID.Event_GuidanceStep, OnGuidanceStep);
            EventMachine.Unregister(GuidanceEventID.EventID_UI2GuidanceActive, OnGuidanceActive);
            EventMachine.Unregister(GuidanceEventID.EventID_UI2GuidanceState, OnChangeGuidanceState);
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            EventMachine.Unregister(CommonEventID.Event_NeedDeviceAction, OnNeedDeviceAction);
            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
        }

        void OnGuidanceStep(params object[] args)
        {
            string stepKey = (string)args[0];
            StepState state = (StepState)((int)args[1]);
            // For example, ("MotorAddress", 2) marks motor addressing as successful, and
            // StateMotorAddress.Execute moves on to AmorAddress on the next update.
            mSteps[stepKey] = state;
        }

        void OnEnterGuidance(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open,ModuleType.MT_Guidance);
            int step = StatisticManager.GetStatisticValue(StatisticType.GuidanceStep);
            // Resumes from the saved step: 2, 3 and 4 re-enter that state, and any other value (0,
            // 1, 5 or unknown) starts over at start.
            switch ((state)step)
            {
                case state.DeviceActivation:
                    mStateMachine.ChangeState(state.DeviceActivation);
                    break;
                case state.MotorAddress:
                    mStateMachine.ChangeState(state.MotorAddress);
                    break;
                case state.AmorAddress:
                    mStateMachine.ChangeState(state.AmorAddress);
                    break;
                default:
                    mStateMachine.ChangeState(state.start);
                    break;
            }
        }

        void OnChangeGuidanceState(params object[] args)
        {
            mStateMachine.ChangeState((state)args[0]);
        }

        void OnGuidanceActive(params object[] args)
        {
            // A boxed state value passed here gives its member name, such as "AmorAddress", to the
            // listeners of Event_Guidance.
            EventMachine.SendEvent(CommonEventID.Event_Guidance, args[0].ToString());
            state state = (state)(args[0]);
            if(state == state.AmorAddress)
            {
                //开启装甲灯测试
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_ArmorAddress);
            }
        }

        void OnRobotIsConnect(params object[] args)
        {
            state state = (state)mStateMachine.CurrentStateKey();
            bool connect = (bool)args[0];

            if(connect)
            {
                int step = StatisticManager.GetStatisticValue(StatisticType.GuidanceStep);
                // A reconnect while idle with a saved step of 3 or 4 only raises the global
                // guidance flag. update then detects the change and announces it.
                if(state == state.none)
                {
                    if(step == 3 || step == 4)
                    {
                        GlobeValue.IsInGuidanceState = true;
                    }                    
                }
            }
            else
            {
                // A disconnect during the addressing steps shows a prompt whose callback closes
                // that step's view and reports failure. Disconnects in other states are ignored.
                switch(state)
                {
                    case state.start:
                    case state.DeviceActivation:
                        //机器人断连，等待恢复
                        break;
                    case state.MotorAddress:
                        InfoShow.ShowPrompt(Languages.GetTextByKey("guidance_disconnect_info"), () =>
                        {
                            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_MotorAddress);
                            EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceFailure);
                        }, Languages.GetTextByKey("guidance_disconnect_info_title"), Languages.GetTextByKey("guidance_disconnect_info_button"));
                        break;
                    case state.AmorAddress: 
                        InfoShow.ShowPrompt(Languages.GetTextByKey("guidance_disconnect_info"), () =>
                        {
                            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_ArmorAddress);
                            EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceFailure);
                        }, Languages.GetTextByKey("guidance_disconnect_info_title"), Languages.GetTextByKey("guidance_disconnect_info_button"));
                        break;
                }   
            }
        }

        void OnNeedDeviceAction(params object[] args)
        {
            mIsNeedDeviceActivation = true;
        }

        void OnLogicStateChange(params object[] args) 
        {
            string stateKey = (string)args[0];
            // The key is compared with the full name of a nested type, so renaming LogicState or
            // StateLoginAndRegister would stop this branch from matching. Entering login ends any
            // guidance that is running.
            if(stateKey == "LOGIC.LogicState+StateLoginAndRegister")
            {
                state state = (state)(mStateMachine.CurrentStateKey());
                if(state != state.none)
                {
                    mStateMachine.ChangeState(state.end);
                }
            }
        }

        void InitilizeStep() 
        {
            // Resets all five keys, so reads in the states cannot miss, and clears any extra keys
            // that OnGuidanceStep added.
            mSteps.Clear();
            mSteps["DeviceConnect"] = StepState.none;
            mSteps["DeviceActivation"] = StepState.none;
            mSteps["MotorAddress"] = StepState.none;
            mSteps["AmorAddress"] = StepState.none;
            mSteps["Finish"] = StepState.none;
        }

        /// <summary>
        /// The none state is set directly, so its Enter does not run here. The step table is
        /// therefore filled here as well.
        /// </summary>
        void InitilizeState()
        {
            mStateMachine = new StateMachine<SystemGuidance>(this);

            // Every key passed to ChangeState must be added here. Each state object is created
            // once and reused, so fields such as StateStart's clock carry over between visits.
            mStateMachine.Add(state.none, new StateNone());
            mStateMachine.Add(state.start, new StateStart());
            mStateMachine.Add(state.DeviceActivation, new StateDeviceActivation());
            mStateMachine.Add(state.MotorAddress, new StateMotorAddress());
            mStateMachine.Add(state.AmorAddress, new StateAmorAddress());
            mStateMachine.Add(state.Finish, new StateFinish());
            mStateMachine.Add(state.end, new StateEnd());

            mStateMachine.SetCurrentState(state.none);
            InitilizeStep();
        }

        class StateNone : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {

                //每次进入引导重新初始化步骤
                root.InitilizeStep();

                bool isLoginGuest = AccountManager.Instance.isLogin;

            }

            public override void Exit(SystemGuidance root)
            {
               // Leaving none tells the UI that step index 0 has started. The UI indexes are
               // separate from the saved statistic: MotorAddress saves 3 but sends 2, and Finish
               // sends 5.
               EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceStartStep, 0);
            }

        }

        class StateStart : State<SystemGuidance>
        {
            /// <summary>
            /// A field of the state instance: it is reset on Enter and when the connection
            /// drops.
            /// </summary>
            float mClock = 5.0f;
            IControl mController = null;

            public override void Enter(SystemGuidance root)
            {
                StatisticManager.Set(StatisticType.GuidanceStep, 1);
                mClock = 5.0f;
                BRIRERELFunctionEnableParamValue ee = new BRIRERELFunctionEnableParamValue();
                // AI is disabled for the whole guidance and turned back on in StateEnd's Exit.
                ee.SetFunctionEnable(BRIRERELRmEnableFunctionType.AI, false);
                mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                mController.SendRobomasterSystemFunctionEnable(ee);
                EventMachine.SendEvent(CommonEventID.Event_TryShowQuestionnairePanel);
            }

            public override void Execute(SystemGuidance root)
            {    
                //检测连接
                if(mController.IsConnect())
                {
                    // The exact value 5.0 only occurs on the first connected frame after a reset,
                    // so the waiting dialog is shown once for each connected stretch.
                    if(mClock == 5.0f)
                    {
                        COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("guidance_waiting_info1"));
                    }

                    //需要激活，则执行激活流程
                    if(root.mIsNeedDeviceActivation)
                    {
                        root.mStateMachine.ChangeState(state.DeviceActivation);
                        COMMON.Waitting.CloseWitting();
                    }

                    // After about five seconds of unbroken connection without an activation
                    // request, guidance ends. At 60 fps that is roughly 300 frames of subtracting
                    // deltaTime.
                    if (mClock <= 0.0f) 
                    {
                        root.mStateMachine.ChangeState(state.end);
                        COMMON.Waitting.CloseWitting();
                    }

                    mClock -= Time.deltaTime;
                } 
                else
                {
                    // A dropped connection restarts the countdown and lets the waiting dialog show
                    // again.
                    mClock = 5.0f;
                }

                //连接失败
                if(root.mSteps["DeviceConnect"] == SystemGuidance.StepState.failure)
                {
                    // This is sent on every update for as long as the DeviceConnect entry stays
                    // failure.
                    EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceFailure);
                }
            }
        }

        class StateDeviceActivation : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {
                StatisticManager.Set(StatisticType.GuidanceStep, 2);
                EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceStartStep, 1);
                // The step only waits here if it was already reported as executing, and it then
                // raises the global activating flag. Otherwise it skips straight to motor
                // addressing.
                if(root.mSteps["DeviceActivation"] == SystemGuidance.StepState.executing)
                {
                    GlobeValue.IsDeviceActivating = true;
                } 
                else
                {
                    root.mStateMachine.ChangeState(state.MotorAddress);
                }                   
            }

            public override void Execute(SystemGuidance root)
            {
                // Also advances once no activation is needed, so a cleared flag does not leave the
                // flow stuck here.
                if(root.mSteps["DeviceActivation"] == SystemGuidance.StepState.success || !root.mIsNeedDeviceActivation) 
                {
                    root.mStateMachine.ChangeState(state.MotorAddress);
                }
            }
        }

        class StateMotorAddress : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {
                StatisticManager.Set(StatisticType.GuidanceStep, 3);
                EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceStartStep, 2);
            } 

            public override void Execute(SystemGuidance root)
            {
                // Stays in this state until OnGuidanceStep reports success for the MotorAddress
                // key.
                if(root.mSteps["MotorAddress"] == SystemGuidance.StepState.success) 
                {
                    root.mStateMachine.ChangeState(state.AmorAddress);
                }
            }
        }

        class StateAmorAddress : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {
                StatisticManager.Set(StatisticType.GuidanceStep, 4);
                EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceStartStep, 3);
            }

            public override void Execute(SystemGuidance root)
            {
                if(root.mSteps["AmorAddress"] == SystemGuidance.StepState.success) 
                {
                     root.mStateMachine.ChangeState(state.Finish);
                }
            }
        }

        class StateFinish : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {
                StatisticManager.Set(StatisticType.GuidanceStep, 5);
                // Finish defines no Execute of its own, so leaving it depends on an outside
                // ChangeState, such as one from OnChangeGuidanceState or from the login state
                // event.
                EventMachine.SendEvent(GuidanceEventID.EventID_GuidanceStartStep, 5);
            }   
        }

        class StateEnd : State<SystemGuidance>
        {
            public override void Enter(SystemGuidance root)
            {
                // end changes straight to none, so it only passes through, and its Exit does the
                // teardown when the machine leaves it.
                root.mStateMachine.ChangeState(state.none);
            }

            public override void Exit(SystemGuidance root)
            {
                // Pairs with the true event that update sends, and turns AI back on, which
                // StateStart disabled.
                EventMachine.SendEvent(CommonEventID.Event_Logic_Guidance, false);
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close,ModuleType.MT_Guidance);
                BRIRERELFunctionEnableParamValue ee = new BRIRERELFunctionEnableParamValue();
                ee.SetFunctionEnable(BRIRERELRmEnableFunctionType.AI, true);
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                    .SendRobomasterSystemFunctionEnable(ee);
            }
        }
    }
}
