/*
 * Runs the app's top-level flow as a persistent singleton driven by a state machine. Awake adds
 * SystemManager and DataPool, builds the machine and lets the derived LogicState register its
 * seven states. Start then enters the initialize state. Each Update ticks the current state, every
 * running system and the shared clocks. States move between scenes with async loads and drive a
 * shared loading bar through COMMON.Loading. They also start and stop module systems through
 * SystemManager, and switch states in reaction to events raised through COMMON.EventMachine.
 */
using Base.TOOL;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Features;
using BRIREREL.Foundations;
using BRIREREL.Robot.Advance;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LOGIC
{
    /// <summary>
    /// Base for the root object; derived classes supply the concrete states through RegisterStates.
    /// </summary>
    public abstract class LogicRoot : U3DSingleton<LogicRoot>
    {
        protected StateMachine<LogicRoot> mStateMachine;//状态机

        /// <summary>
        /// Called once from Awake, after mStateMachine exists, so implementations can add states to
        /// it directly.
        /// </summary>
        protected abstract void RegisterStates();//抽象函数

        private void Awake()
        {
            // When IsSingle is false the object destroys itself and returns, so none of the setup
            // below runs for it.
            if (!IsSingle)
            {
                Destroy(gameObject);
                return;
            }

            // Keeps the root alive across the Single-mode scene loads that every state performs.
            DontDestroyOnLoad(gameObject);

            gameObject.AddComponent<SystemManager>();    //添加 SystemManager 类的脚本
            gameObject.AddComponent<DataPool>();

            // RegisterStates must run after this assignment, because the derived implementation
            // adds to mStateMachine.
            mStateMachine = new StateMachine<LogicRoot>(this);//创建状态机挂载到当前对象下面，由本身引用
            RegisterStates();                                 //在派生类中定义，注册上面创建的状态机中的状态

            Application.runInBackground = true;
            // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
            Screen.sleepTimeout = -1;
        }

        void Update()
        {
            // Order per frame is: current state, then every started system, then the scaled clock,
            // then the counters, then the unscaled real-time clock.
            mStateMachine.Update();

            SystemManager.CustomUpdate();

            ClockMachine.Instance.CustomUpdate(Time.deltaTime);   //时钟更新,计时器更新，提示显示，心跳。

            CounterMachine.Instance.CustomUpdate();

            // Unscaled delta keeps these timers running at wall-clock speed even when
            // Time.timeScale changes.
            ClockMachine.Instance.RealTimeUpdate(Time.unscaledDeltaTime);
        }

        public void ChangeState(Enum type)
        {
            mStateMachine.ChangeState(type);
        }

        /// <summary>
        /// Must be run with StartCoroutine; it finishes only when the async load has completed.
        /// </summary>
        public IEnumerator LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)//场景加载函数
        {
            yield return new WaitForEndOfFrame();//等待当前帧绘制完成后
            AsyncOperation async = SceneManager.LoadSceneAsync(name, mode);//创建一个异步进程，
            yield return async;//等异步进程加载完毕
        }

        /// <summary>
        /// Same as the overload above, but calls action once the scene is loaded; a null action
        /// throws at that point.
        /// </summary>
        public IEnumerator LoadScene(string name, System.Action action, LoadSceneMode mode = LoadSceneMode.Single)
        {
            yield return new WaitForEndOfFrame();//等待当前帧绘制完成后
            AsyncOperation async = SceneManager.LoadSceneAsync(name, mode);//创建一个异步进程，
            yield return async;//等异步进程加载完毕
            action();
        }
    }

    /// <summary>
    /// Concrete root; Start enters GS_Initialize, and global handlers registered there can force
    /// state changes from any state.
    /// </summary>
    public class LogicState : LogicRoot
    {
        private enum State
        {
            GS_Initialize, //初始化
            GS_LoginAndRegister,     //登陆 与 注册
            GS_Guidance,    //设备激活
            GS_FirmwareUpgrade,    //固件升级
            GS_Menu,        //菜单栏
            GS_Module,        //模块工作状态
            GS_End          //推出
        }

        /// <summary>
        /// Each enum value maps to one state instance; ChangeState calls elsewhere pass these State
        /// values as the key.
        /// </summary>
        protected override void RegisterStates()
        {
            mStateMachine.Add(State.GS_Initialize, new StateInitialize()); //向状态机中添加状态
            mStateMachine.Add(State.GS_LoginAndRegister, new StateLoginAndRegister());
            mStateMachine.Add(State.GS_Guidance, new StateGuidance());
            mStateMachine.Add(State.GS_FirmwareUpgrade, new StateFirmwareUpgrade());
            mStateMachine.Add(State.GS_Menu, new StateMenu());
            mStateMachine.Add(State.GS_Module, new StateModule());
            mStateMachine.Add(State.GS_End, new StateEnd());

        }

        private class StateInitialize : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)                //状态切换进入函数：开始时钟计时
            {

                //不启动陀螺仪
                Input.gyro.enabled = false;
                
                //工具箱
                root.gameObject.AddComponent<BRIRERELThreading>();     //添加线程组件
                // The result is kept only in this local and is not used further in this method.
                BRIRERELThreading _BRIRERELThreading = BRIRERELThreading.Instance;
                root.gameObject.AddComponent<UnityOutLog>();      //添加Debug管理组件
                root.gameObject.AddComponent<COMMON.StandaloneControl>();


                //文件拷贝
                FilesHelper.FilesCopy();
                //SkpyMods
                root.gameObject.AddComponent<Base.AppService.SkypixelManager>();
                //Account
                Base.AppService.AccountManager.Instance.InitAccount();
                //服务清单
                BRIRERELServiceManager.Instance.Init();
                //Network
                BRIRERELNetworkManager.DefaultManager();
                //CountryCode Serverice
                BRIRERELCountryCodeManager.defaultManager();
                root.gameObject.AddComponent<BRIRERELControllerManager>();
                root.gameObject.AddComponent<BRIRERELAudioController>();
                root.gameObject.AddComponent<BRIRERELBulletinManager>();
                root.gameObject.AddComponent<BRIRERELPushNotificationManager>();
                BRIRERELProductManager.defaultManager().Start();
                root.gameObject.AddComponent<Module.Account.BRIRERELUserGrowthManger>();
                GameObject control = new GameObject("Control");
                control.transform.parent = root.transform;
                control.AddComponent<Base.CONTROL.RealController>();
                control.AddComponent<Base.CONTROL.UnRealController>();

                //一些强制的系统


                //设置模块
                SystemManager.StartSystem<Module.Setting.System.SystemSetting>();
                root.gameObject.AddComponent<BRIRERELSubscribeController>();
                root.gameObject.AddComponent<BRIRERELDspReceiveController>();                
                root.gameObject.AddComponent<ProductIdentifyManager>();


                //远程连接
                SystemManager.StartSystem<Module.RMConnection.System.SystemRMConnection>();
                //消息中心
                SystemManager.StartSystem<Module.MessageCenter.System.SystemMessageCenter>();
                //问卷调查
                SystemManager.StartSystem<Module.Questionnaire.System.SystemQuestionnaire>();
			    //地区码
                SystemManager.StartSystem<Module.SystemCountryCode.System.SystemCountryCode>();
                //实验室
                SystemManager.StartSystem<Module.LAB.System.SystemUploadDsp>();
                SystemManager.StartSystem<Module.LAB.System.SystemDspAudio>();
                //新手引导
                SystemManager.StartSystem<Module.Guidance.System.SystemGuidance>();
                //设备激活
                SystemManager.StartSystem<Module.DeviceActivation.System.SystemDeviceActivation>();
                //通讯从机选择
                SystemManager.StartSystem<Module.MotorAddress.System.SystemMotorAddress>();
                //固件升级
                SystemManager.StartSystem<Module.FirmwareUpgrade.System.SystemFirmwareUpgrade>();
                //摇杆连接状态监测
                SystemManager.StartSystem<Module.GamePadStatus.System.SystemGamePadStatus>();
                //内容指引
                SystemManager.StartSystem<Module.Tutorial.System.SystemTutorial>();
                SystemManager.StartSystem<Module.PushNotification.System.SystemPushNotification>();
                // 版本对比
                SystemManager.StartSystem<Module.VersionComparison.System.SystemVersionComparison>();
                // 拓展模块
                SystemManager.StartSystem<Module.ExtensionModule.System.SystemExtensionModule>();



                // Applies the quality level stored in settings; the Menu state applies it again
                // after its scene loads.
                COMMON.DevicePaltform.SetAPPQuality(COMMON.SettingManager.GetValue<int>("Display", "APPQuatily"));
                // Outside window mode, and only if Unity reports any resolutions, goes fullscreen
                // at the last listed resolution unless the current one already matches it in width
                // and height.
                if (!COMMON.SettingManager.GetValue<bool>("Display", "WindowMode")
                    &&Screen.resolutions.Length > 0)
                {
                    int index = Screen.resolutions.Length - 1;
                    if ((Screen.currentResolution.width != Screen.resolutions[index].width) || (Screen.currentResolution.height != Screen.resolutions[index].height))
                    {
                        Screen.SetResolution(Screen.resolutions[index].width, Screen.resolutions[index].height, true);
                    }
                }

                // Stores twice the notch height reported by the native controller.
                COMMON.GlobeValue.NotchHeight = BRIRERELControllerManager.Instance().GetNativeController().GetNotchHeight() * 2;
                Debuger.Log("LogicState", "NotchHeight:" + COMMON.GlobeValue.NotchHeight);

                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());


                root.gameObject.AddComponent<COMMON.AnalyticManager>();


                // Defers the first real transition until the clock fires: a logged-in account goes
                // straight to the menu, otherwise to login.
                ClockMachine.Instance.CreateClock(1, () =>
                  {
                      if (Base.AppService.AccountManager.Instance.CheckIsLogin())
                          root.ChangeState(State.GS_Menu);
                      else
                          root.ChangeState(State.GS_LoginAndRegister);
                  }
              );
            }
            /// <summary>
            /// Shows the loading bar at 0.12 for the scene load done by the next state.
            /// </summary>
            public override void Exit(LogicRoot root)
            {
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0.12f);
            }
        }

        private class StateLoginAndRegister : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)
            {
                // Registered on Enter and removed on Exit, so login success is handled only while
                // this state is active.
                COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
                // Systems that need the login scene start only in the callback, after the load has
                // finished; the bar is then set to full.
                root.StartCoroutine(root.LoadScene("LoginAndRegister", () =>
                {
                    COMMON.Loading.SetValue(1);
                    SystemManager.StartSystem<Module.LoginAndRegister.System.SystemLoginAndRegister>();
                }));
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
            }
            /// <summary>
            /// No root is passed to event handlers, so the singleton instance is used to switch
            /// state.
            /// </summary>
            public void OnLoginSucess(params object[] args)
            {
                // A GuidanceStep statistic of 0 sends the user to guidance; any other value goes
                // to the menu.
                if (COMMON.StatisticManager.GetStatisticValue(COMMON.StatisticType.GuidanceStep) == 0)
                {
                    U3DSingleton<LogicRoot>.Instance.ChangeState(State.GS_Guidance);
                }
                else
                {
                    U3DSingleton<LogicRoot>.Instance.ChangeState(State.GS_Menu);
                }
            }
            public override void Exit(LogicRoot root)
            {
                COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_LoginSucess, OnLoginSucess);
                // Pairs with the StartSystem in the load callback; StopSystem throws
                // ArgumentException if that system was not started.
                SystemManager.StopSystem<Module.LoginAndRegister.System.SystemLoginAndRegister>();
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0);
            }
        }

        private class StateGuidance : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)
            {
                // Both flags are set while this state is active and cleared in Exit.
                COMMON.GlobeValue.IsInGuidanceState = true;
                // Posts the guidance step "DeviceActivation" with value 1.
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_GuidanceStep, "DeviceActivation",1);
                root.StartCoroutine(root.LoadScene("Guidance", () =>
                {
                    COMMON.GlobeValue.IsDeviceActivating = true;
                    COMMON.Loading.SetValue(1);
                    COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_EnterGuidance);
                }));
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
            }
            public override void Exit(LogicRoot root)
            {
                COMMON.GlobeValue.IsInGuidanceState = false;
                COMMON.GlobeValue.IsDeviceActivating = false;
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0);
            }
        }

        /// <summary>
        /// Reuses the Guidance scene, then tells listeners to open the firmware upgrade view, and
        /// closes that view again on Exit.
        /// </summary>
        private class StateFirmwareUpgrade : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)
            {
                root.StartCoroutine(LoadScene());

            }
            public override void Exit(LogicRoot root)
            {
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Close, COMMON.ModuleType.MT_FirmwareUpgrade);
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0);
            }

            /// <summary>
            /// Feeds the load progress into the loading bar every frame until progress reaches 1,
            /// then announces the state and opens the view.
            /// </summary>
            private IEnumerator LoadScene()
            {
                AsyncOperation asyns = SceneManager.LoadSceneAsync("Guidance", LoadSceneMode.Single);//创建一个异步进程
                while (asyns.progress < 1)
                {
                    COMMON.Loading.SetValue(asyns.progress);
                    yield return null;
                }
                
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_EnterFirmwareUpgrade);
                // Unlike the other states, the state-enter event is sent only after the scene has
                // finished loading.
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, COMMON.ModuleType.MT_FirmwareUpgrade);
                COMMON.Loading.SetValue(1);
            }
        }

        private class StateMenu : BRIREREL.Foundations.State<LogicRoot>       
        {
            public override void Enter(LogicRoot root)
            {
                // Both handlers are active only while in the menu; Exit removes them.
                COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_EnterModule, OnOpenModule);
                COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_Logout, OnLogout);
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_CheckHasQuestionnaire);
                SystemManager.StartSystem<Module.Menu.System.SystemMenu>();
                root.StartCoroutine(LoadScene());
                // A token check is triggered on every menu entry; the OnTokenInvalid handler
                // registered in Start moves the app back to login.
                Base.AppService.AccountManager.Instance.CheckIsTokenInvalid(null);
            }
            public override void Exit(LogicRoot root)
            {
                SystemManager.StopSystem<Module.Menu.System.SystemMenu>();
                COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_EnterModule, OnOpenModule);
                COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_Logout, OnLogout);
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0.25f);
            }

            /// <summary>
            /// Waits 0.25 s before starting the Menu load, and brackets the load with analytic
            /// events (true at start, false at end) named rm_app_enter_menu_time.
            /// </summary>
            public IEnumerator LoadScene()
            {
                yield return new WaitForSeconds(0.25f);
                AsyncOperation asyns = SceneManager.LoadSceneAsync("Menu", LoadSceneMode.Single);//创建一个异步进程
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_enter_menu_time", true);
                while (asyns.progress < 1)
                {
                    COMMON.Loading.SetValue(asyns.progress);
                    yield return null;
                }
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_enter_menu_time", false);
                COMMON.DevicePaltform.SetAPPQuality(COMMON.SettingManager.GetValue<int>("Display", "APPQuatily"));
                COMMON.Loading.SetValue(1);
            }

            private void OnOpenModule(params object[] args)
            {
                // args[0] must be a COMMON.ModuleType whose name starts with "MT_", because
                // Substring strips the first three characters.
                COMMON.ModuleType type = (COMMON.ModuleType)args[0];
                string module = type.ToString().Substring("MT_".Length);
                // For example, MT_FirmwareUpgrade becomes
                // "Module.FirmwareUpgrade.System.SystemFirmwareUpgrade"; if no type has that name
                // in the calling assembly, Type.GetType returns null.
                Type ModuleType = Type.GetType("Module." + module + ".System.System" + module);

                UnityEngine.Debug.Log(ModuleType);
                // Stores the resolved type under CurrentModuleType, where StateModule reads it on
                // Enter and Exit.
                DataPool.CreateChildData("CurrentModuleType", ModuleType, true).GetValue<Type>();
                U3DSingleton<LogicRoot>.Instance.ChangeState(State.GS_Module);
            }

            private void OnLogout(params object[] args)
            {
                U3DSingleton<LogicRoot>.Instance.ChangeState(State.GS_LoginAndRegister);
            }
        }

        /// <summary>
        /// Runs whichever module system OnOpenModule stored in DataPool, inside the Module scene.
        /// </summary>
        private class StateModule : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)
            {
                // Sets the loading bar to full when clock 2 fires, whether or not the scene has
                // finished loading by then.
                ClockMachine.Instance.CreateClock(2, () => { COMMON.Loading.SetValue(1); });
                COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_EnterMenu, OnOpenMenu);
                root.StartCoroutine(root.LoadScene("Module", () =>
                {
                    // The stored type is started only after the Module scene has loaded.
                    SystemManager.StartSystem(DataPool.FindChild("CurrentModuleType").GetValue<Type>());
                }));

                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
            }
            public override void Exit(LogicRoot root)
            {
                // Expects the system started in the load callback to be running; StopSystem throws
                // ArgumentException when that type is not in the list.
                SystemManager.StopSystem(DataPool.FindChild("CurrentModuleType").GetValue<Type>());
                COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_EnterMenu, OnOpenMenu);
                COMMON.Loading.Enable = true;
                COMMON.Loading.SetValue(0);
            }

            private void OnOpenMenu(params object[] args)
            {
                U3DSingleton<LogicRoot>.Instance.ChangeState(State.GS_Menu);
            }
        }

        /// <summary>
        /// Final state: loads the End scene and stops the remote connection system; it defines no
        /// Exit.
        /// </summary>
        private class StateEnd : BRIREREL.Foundations.State<LogicRoot>
        {
            public override void Enter(LogicRoot root)
            {
                root.StartCoroutine(root.LoadScene("End"));
                SystemManager.StopSystem<Module.RMConnection.System.SystemRMConnection>();
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_StateEnter, GetType().ToString());
            }
        }

        private void OnDestroy()
        {
            // Removes the four handlers that Start registered.
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_Guidance, OnEnterGuidanceState);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_FirmwareUpgrade, OnEnterFirmwareUpgradeState);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_TokenInvalid, OnTokenInvalid);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_VersionComparison, OnVersionComparison);
            // Only the live singleton shuts down the service manager; an instance destroyed in
            // Awake for not being single skips this.
            if (LogicRoot.Instance == this)
            {
                BRIRERELServiceManager.Instance.UnInitSingleton();

            }
        }

        /// <summary>
        /// Runs after Awake, so every state is already registered when the initial state is set.
        /// </summary>
        private void Start() {
            mStateMachine.SetCurrentState(State.GS_Initialize);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_Guidance, OnEnterGuidanceState);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_FirmwareUpgrade, OnEnterFirmwareUpgradeState);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_TokenInvalid, OnTokenInvalid);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_VersionComparison, OnVersionComparison);
        }

        /// <summary>
        /// args[0] is a bool: true waits for login to finish and then enters guidance, false goes
        /// directly to the menu.
        /// </summary>
        private void OnEnterGuidanceState(params object[] args)
        {
            if ((bool)args[0])
            {
                StartCoroutine(EnterGuidanceState());
            }
            else
            {
                //未打开过激活界面 直接进入主菜单
                ChangeState(State.GS_Menu);

            }
        }
        private IEnumerator EnterGuidanceState()
        {
            // Polls every 0.25 s until the start and login states have been left, then waits one
            // more second before switching. This keeps the login exit and the guidance entry from
            // overlapping.
            while ((State)mStateMachine.CurrentStateKey() == State.GS_LoginAndRegister || (State)mStateMachine.CurrentStateKey() == State.GS_Initialize)
            {
                yield return new WaitForSeconds(0.25f);
            }
            yield return new WaitForSeconds(1.0f);
            ChangeState(State.GS_Guidance);
        }
        /// <summary>
        /// args[0] is a bool: true enters firmware upgrade, false goes to the menu.
        /// </summary>
        private void OnEnterFirmwareUpgradeState(params object[] args)
        {
            if ((bool)args[0])
            {
                ChangeState(State.GS_FirmwareUpgrade);
            }
            else
            {
                //未打开过固件升级界面 直接进入主菜单
                ChangeState(State.GS_Menu);

            }
        }

        private void OnTokenInvalid(params object[] args)
        {
            ChangeState(State.GS_LoginAndRegister);
        }

        private void OnVersionComparison(params object[] args)
        {
            StartCoroutine(VersionComparisonInfoShow());
        }

        /// <summary>
        /// Polls every 0.25 s until the app is in the menu or a module, then sends the info event
        /// once with true when in a module and false when in the menu.
        /// </summary>
        private IEnumerator VersionComparisonInfoShow()
        {
            while (true)
            {
                State status = (State)mStateMachine.CurrentStateKey();
                if (status == State.GS_Module || status == State.GS_Menu)
                {
                    COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_VersionComparisonInfoShow, status == State.GS_Module);
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.25f);
                }
            }
        }
    }
}
