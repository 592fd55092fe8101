/*
 * Shows a barrel heat gauge beside the reticle and an overheat cool-down button, fed by the
 * controller's gun cool-down messages. OnGunCoolDown fixes the maximum at 2000 and sets Value,
 * which updates both fills and the group's alpha. A state machine polled in Update moves from
 * Standy to Shooting when heat is non-zero, to OverHeat when heat equals the maximum, and back to
 * Standy at zero. Waitting is entered only from Shooting through OnOverheatCoolDown and sends the
 * cool-down request. Start wires the controller listener and two events, and OnDestroy removes
 * them.
 */
using Base;
using Base.CONTROL;
using Base.TOOL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class FireOverHeat : MonoBehaviour
    {
        //ui控件
        private Image mOverheatingImage;
        private Image mTemperatureImage;
        private Image mCoolDownImage;
        private RectTransform mTemperatureRect;
        private RectTransform mReticleRect;
        private Button mButtonOverheatCoolDown;
        private CanvasGroup mCanvasGroup;
        private int mValue = 0; //当前枪管热量
        private int mMaxValue; //枪管热量最大值
        protected IControl mController;
        private IStateMachine<FireOverHeat, State> mStateMachine;
        public int Value
        {
            get { return mValue; }
            set {
                mValue = value;
                // The gauge uses 0.1..0.9 of its fill: 1000 of 2000 gives 0.5 * 0.8 + 0.1 = 0.5,
                // while the button fill is the plain ratio 0.5. MaxValue must be set first, which
                // OnGunCoolDown does.
                mTemperatureImage.fillAmount = ((float)mValue / (float)mMaxValue) * 0.8f + 0.1f;
                mCoolDownImage.fillAmount = (float)mValue / (float)mMaxValue;
                GetComponent<CanvasGroup>().alpha = mValue == 0 ? 0 : 1; //当热量为0时隐藏
            }
        }
        public int MaxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; }
        }
        #region 状态
        private enum State
        {
            Standy,
            Shooting,
            OverHeat,
            Waitting,
        }
        #endregion

        #region 状态机
        private class StateStandy : IState<FireOverHeat>
        {
            public override void Enter()
            {
                Root.mButtonOverheatCoolDown.gameObject.SetActive(false);
                Root.mCanvasGroup.alpha = 0;
                // Entering standby also tells the controller to reset its barrel overheat.
                Root.mController.RobomasterSystemResetBarrelOverheat();
            }
            public override void Execute()
            {
                if (Root.Value != 0)
                {
                    Root.mStateMachine.ChangeState(State.Shooting);
                }
            }
        }

        private class StateShooting : IState<FireOverHeat>
        {
            public override void Enter()
            {
                Root.mButtonOverheatCoolDown.gameObject.SetActive(true);
                Root.mCanvasGroup.alpha = 1;
            }
            public override void Execute()
            {
                if (Root.Value == 0)
                {
                    Root.mStateMachine.ChangeState(State.Standy);
                }
                else if (Root.Value == Root.MaxValue)
                {
                    // Uses equality, so only heat exactly at MaxValue triggers overheat; lower
                    // non-zero values stay in Shooting.
                    Root.mStateMachine.ChangeState(State.OverHeat);
                }
            }
        }

        private class StateOverHeat : IState<FireOverHeat>
        {
            public override void Enter()
            {
                // Plays the overheat clip on the base layer and the button clip on layer 1. Exit
                // returns both layers to their standby clips.
                Root.GetComponent<Animator>().Play("Overheat");
                Root.GetComponent<Animator>().Play("ButtonTouch", 1);
            }
            public override void Execute()
            {
                if (Root.Value == 0)
                {
                    Root.mStateMachine.ChangeState(State.Standy);
                }
            }
            public override void Exit()
            {
                Root.GetComponent<Animator>().Play("Standy");
                Root.GetComponent<Animator>().Play("ButtonStandy", 1);
            }
        }

        private class StateWaitting : IState<FireOverHeat>
        {
            public override void Enter()
            {
                // Announces the cool-down and asks the controller for it, then waits for heat to
                // reach zero.
                EventMachine.SendEvent(CommonEventID.Event_RobotOverheatCoolDown);
                Root.mController.SendRobomasterSystemBarrelCoolDown();
                Root.GetComponent<Animator>().Play("ButtonTouch", 1);
            }
            public override void Execute()
            {
                if (Root.Value == 0)
                {
                    Root.mStateMachine.ChangeState(State.Standy);
                }
            }
            public override void Exit()
            {
                Root.GetComponent<Animator>().Play("ButtonStandy", 1);
            }
        }
        #endregion
        void Start()
        {
            #region UI控件
            mOverheatingImage = transform.Find("temperature/overheating").GetComponent<Image>();
            mTemperatureImage = transform.Find("temperature/Image").GetComponent<Image>();
            mCoolDownImage = transform.Find("ButtonOverheatCoolDown/image2").GetComponent<Image>();
            mTemperatureRect = transform.Find("temperature").GetComponent<RectTransform>();
            mButtonOverheatCoolDown = transform.Find("ButtonOverheatCoolDown").GetComponent<Button>();
            mCanvasGroup = GetComponent<CanvasGroup>();
            #endregion

            // Picks the simulated or the real controller by the global simulator flag.
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator? ConnectMode.UnReal : ConnectMode.Real);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, OnGunCoolDown, this);
            EventMachine.Register(CommonEventID.Event_ReticleTypeChange, OnReticleTypeChange);
            EventMachine.Register(CommonEventID.Event_GamePadC1, OnGamePadC1);
            // Writes the stored reticle type back with its own value to initialize the reticle.
            // The reticle event handler is registered just above.
            SettingManager.SetValue(SettingManager.GetValue<int>("Display", "ReticleType"), "Display", "ReticleType"); //初始化准星类型
            // Created last; Update drives it from then on.
            mStateMachine = new IStateMachine<FireOverHeat, State>(this);
        }
        private void Update()
        {
            mStateMachine.Update();
        }
        private void OnDestroy()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, OnGunCoolDown, this);
            EventMachine.Unregister(CommonEventID.Event_ReticleTypeChange, OnReticleTypeChange);
            EventMachine.Unregister(CommonEventID.Event_GamePadC1, OnGamePadC1);
        }

        public void OnOverheatCoolDown()
        {
            // Cool-down requests are honoured only in Shooting and ignored in Standy, OverHeat and
            // Waitting.
            if (mStateMachine.CurrentStateKey() == State.Shooting)
            {
                mStateMachine.ChangeState(State.Waitting);
            }
        }
        private void OnGunCoolDown(params object[] args)
        {
            // MaxValue is set before Value so the fill ratio uses 2000. args[0] is the current
            // heat.
            MaxValue = 2000;
            Value = (int)args[0];
        }
        private void OnReticleTypeChange(params object[] args)
        {
            // args[1] is the reticle's Transform. The temperature gauge is moved to its anchored
            // position.
            Transform reticleTsf = (Transform)args[1]; //获得准星位置
            mReticleRect = reticleTsf.GetComponent<RectTransform>();
            mTemperatureRect.anchoredPosition = mReticleRect.anchoredPosition; //温度ui移动到准星处
        }
        public void OnGamePadC1(params object[] args)
        {
            // A press (true) clicks the cool-down button through WinButtonClick.
            if ((bool)args[0])
            {
                WinButtonClick.ButtonInvoke(mButtonOverheatCoolDown);
            }
        }
    }
}
