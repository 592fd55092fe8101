/*
 * Runs the LAB module. On start it opens the LAB UI and selects a real or simulated controller. It
 * also tells the device the app is on the course page, initialises the virtual controls and raises
 * the target frame rate to 60. It then starts a two-state machine in Initialize. While in
 * Initialize, the module handles deleting scratch projects on the device and closing the lab,
 * which moves it to End and sends the event that returns to the menu. update() ticks the state
 * machine, and stop() closes the UI, restores the saved frame rate and drops the
 * network-reachability subscription.
 */
using Base.TOOL;
using BRIREREL.Foundations;
namespace Module.LAB.System {
    public class SystemLAB : LOGIC.ISystem {
        protected StateMachine<SystemLAB> mStateMachine;

        public void start()
        {
            COMMON.Loading.SetTipInfo(COMMON.ModuleType.MT_LAB);
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, COMMON.ModuleType.MT_LAB);
            // The simulator flag selects the UnReal connect mode; otherwise the Real controller is
            // used.
            mController = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
            mController.SendCurrState(BRIREREL.BRIRERELAppPage.Course_page, BRIREREL.BRIRERELAppScene.Course_code);
            U3DSingleton<Module.LAB.Virtual.VirtualControlManager>.Instance.Init();
            mStateMachine = new StateMachine<SystemLAB>(this);
            RegisterStates();
            // The previous frame rate is saved here so stop() can restore it.
            _framerate = UnityEngine.Application.targetFrameRate;
            UnityEngine.Application.targetFrameRate = 60;
            BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnReachabilityChanged;
            // Run once with the current reachability, since the event only reports changes.
            OnReachabilityChanged(BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().InternetReachable);
        }
        private int _framerate;
        private Base.CONTROL.IControl mController;
        public void update()
        {
            mStateMachine.Update();
        }
        public void stop()
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Close, COMMON.ModuleType.MT_LAB);
            UnityEngine.Application.targetFrameRate = _framerate;
            BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnReachabilityChanged;
        }
        private void OnReachabilityChanged(bool reachable)
        {
            // The account token is checked only when the network becomes reachable; unreachable
            // changes are ignored.
            if (reachable)
            {
                Singleton<Base.AppService.AccountManager>.Instance.CheckIsTokenInvalid(null);
            }
        }
        /// <summary>
        /// Virtual so a subclass can register different states. It must run after mStateMachine is
        /// created, because it adds to that machine.
        /// </summary>
        protected virtual void RegisterStates()
        {
            mStateMachine.Add(State.Initialize, new StateInitialize());
            mStateMachine.Add(State.End, new StateEnd());
            mStateMachine.SetCurrentState(State.Initialize);
        }
        enum State
        {
            Initialize,
            End
        }
        class StateInitialize : BRIREREL.Foundations.State<SystemLAB>
        {
            private SystemLAB mRoot;
            /// <summary>
            /// Event handlers are registered on Enter and removed on Exit, so close and delete
            /// requests are handled only while this state is current.
            /// </summary>
            public override void Enter(SystemLAB root)
            {
                mRoot = root;
                COMMON.EventMachine.Register(LABEventID.Event_UICloseLab, OnEnd);
                COMMON.EventMachine.Register(LABEventID.Event_DeleteScratch, OnDeleteScratch);
            }
            public override void Execute(SystemLAB root)
            {
            }
            public override void Exit(SystemLAB root)
            {
                COMMON.EventMachine.Unregister(LABEventID.Event_UICloseLab, OnEnd);
                COMMON.EventMachine.Unregister(LABEventID.Event_DeleteScratch, OnDeleteScratch);
            }
            void OnEnd(params object[] args)
            {
                // Moving to End means the End state's Enter sends the event that returns to the
                // main menu.
                mRoot.mStateMachine.ChangeState(State.End);
            }
            void OnDeleteScratch(params object[] args) {
                // Expected args: [0] project guid, [1] its sign. Both are passed in a DeleteFile
                // scratch control action to the device.
                BRIREREL.BRIRERELControlScratchParamValue value = new BRIREREL.BRIRERELControlScratchParamValue();
                value.type = BRIREREL.BRIRERELControlScratchType.DeleteFile;
                value.guid = (string)args[0];
                value.sign = (string)args[1];
                BRIRERELServiceManager.Instance.Command.performAction(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemControlScratch, value);
            }
        }
        class StateEnd : BRIREREL.Foundations.State<SystemLAB>
        {
            /// <summary>
            /// End only overrides Enter; once entered, it does nothing further on later updates.
            /// </summary>
            public override void Enter(SystemLAB root)
            {
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_EnterMenu);
            }
        }
    }
}
