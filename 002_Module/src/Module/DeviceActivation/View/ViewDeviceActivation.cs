/*
 * Shows the device-activation screen, with four pages switched by a small state machine.
 * Initialize hides all the pages, Start shows PageActivation, Disclaimer shows PageDisclaimer and
 * Activation shows PageConfirmation. A DeviceActivationInfo event carrying an account and a serial
 * moves the screen to Disclaimer and fills the confirmation labels. Agreeing in the prompt from
 * OnStartDeviceActivation moves it to Activation and records consent in settings.
 * OnDeviceActivation and OnExit report back only by events: OnExit first asks for confirmation.
 * Awake also shows the disclaimer scroll view for the current language and falls back to English.
 */
using COMMON;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.DeviceActivation.View
{
    public class ViewDeviceActivation : UIView
    {
        protected StateMachine<ViewDeviceActivation> mStateMachine;

        private enum State
        {
            Initialize = 0,
            Start,
            Disclaimer,
            Activation
        }


        /// <summary>
        /// The state machine is built and filled before the event handler that uses it is
        /// registered.
        /// </summary>
        private void Awake()
        {
            mStateMachine = new StateMachine<ViewDeviceActivation>(this);
            RegisterStates();
            EventMachine.Register(DeviceActivationEventID.Event_DeviceActivationInfo, OnDeviceActivationType);
            // Activating and then deactivating the panel makes Unity run Awake on its components
            // once, while the panel still ends up hidden.
            transform.Find("ConnectPanel").gameObject.SetActive(true);
            transform.Find("ConnectPanel").gameObject.SetActive(false);
            // 隐藏所有语言的免责声明界面
            foreach (BRIRERELLanguageType langType in Enum.GetValues(typeof(BRIRERELLanguageType)))
            {
                Transform disclaimerScroll = transform.Find("PageDisclaimer/Scroll View_" + langType.ToString());
                if (disclaimerScroll != null)
                {
                    disclaimerScroll.gameObject.SetActive(false);
                }
            }

            //  显示当前语言的免责声明
            string currentlanguage;
            currentlanguage = Languages.CurrentLanguageType.ToString();
            Transform DisclaimerLanguages = transform.Find("PageDisclaimer/" + "Scroll View_" + currentlanguage);
            if (DisclaimerLanguages != null)
            {
                DisclaimerLanguages.gameObject.SetActive(true);
            }
            else
            {
                // This fallback has no null check, so an English scroll view must exist under
                // PageDisclaimer or Awake throws.
                transform.Find("PageDisclaimer/" + "Scroll View_" + BRIRERELLanguageType.en.ToString()).gameObject.SetActive(true);
            }

        }

        void OnDestroy()
        {
            EventMachine.Unregister(DeviceActivationEventID.Event_DeviceActivationInfo, OnDeviceActivationType);
        }

        ///--------------设备授权--------------
        private void OnDeviceActivationType(params object[] args)
        {
            // Expected arguments are [0] the type, [1] the account string and [2] the serial
            // string. A wrong type in any slot throws an InvalidCastException. Types other than
            // DeviceActivation are ignored.
            DeviceActivationType type = (DeviceActivationType)args[0];
            switch (type)
            {
                case DeviceActivationType.DeviceActivation:
                    mStateMachine.ChangeState(State.Disclaimer);
                    string account = (string)args[1];
                    string SN = (string)args[2];
                    // These labels sit on PageConfirmation, which stays hidden until the
                    // Activation state is entered.
                    transform.Find("PageConfirmation/Account/Text").GetComponent<Text>().text = account;
                    transform.Find("PageConfirmation/SN/Text").GetComponent<Text>().text = SN;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 确认开始激活
        /// </summary>
        public void OnStartDeviceActivation()
        {
            string message = Languages.GetTextByKey("deviceActivation_infoshow1_info");
            string title = Languages.GetTextByKey("deviceActivation_infoshow1_title");
            string cancel = Languages.GetTextByKey("deviceActivation_infoshow1_button_cancel");
            string action = Languages.GetTextByKey("deviceActivation_infoshow1_button_action");
            // Declining stores false under System/BRIRERELRobotInfo; agreeing stores true in
            // OnAgreeDisclaimer.
            InfoShow.ShowSelectPrompt(message, OnAgreeDisclaimer, () => SettingManager.SetValue(false, "System", "BRIRERELRobotInfo"), title, cancel, action);
        }
        private void OnAuthorization()
        {
            mStateMachine.ChangeState(State.Disclaimer);
        }
        ///授权 阅读并同意免责声明
        public void OnAgreeDisclaimer()
        {
            mStateMachine.ChangeState(State.Activation);
            SettingManager.SetValue(true, "System", "BRIRERELRobotInfo");
        }


        /// <summary>
        /// 发送激活
        /// </summary>
        public void OnDeviceActivation()
        {
            //发出设备授权消息
            EventMachine.SendEvent(DeviceActivationEventID.Event_UI2DeviceActivation);

        }

        /// <summary>
        /// 关闭设备激活
        /// </summary>
        public void OnExit()
        {
            //弹出确认窗口 确认
            string message = Languages.GetTextByKey("deviceActivation_infoshow2_info");
            string title = Languages.GetTextByKey("deviceActivation_infoshow2_title");
            string cancel = Languages.GetTextByKey("deviceActivation_infoshow2_button_cancel");
            string action = Languages.GetTextByKey("deviceActivation_infoshow2_button_action");
            // Nothing is done on cancel. Exit happens only if the user confirms, and only through
            // the event.
            InfoShow.ShowSelectPrompt(message, () => { EventMachine.SendEvent(DeviceActivationEventID.Event_UI2Exit); }, null, title, cancel, action);
        }


        /// <summary>
        /// Each enum value is mapped to one state object, and Initialize is set as the starting
        /// state. A subclass can override this to register a different set of states.
        /// </summary>
        protected virtual void RegisterStates()
        {
            mStateMachine.Add(State.Initialize, new StateInitialize());
            mStateMachine.Add(State.Start, new StateStart());
            mStateMachine.Add(State.Disclaimer, new StateDisclaimer());
            mStateMachine.Add(State.Activation, new StateActivation());

            mStateMachine.SetCurrentState(State.Initialize);
        }


        #region 状态机
        /// <summary>
        /// Only this state hides PageAutoActivation, and no state shown here ever makes it visible.
        /// </summary>
        private class StateInitialize : BRIREREL.Foundations.State<ViewDeviceActivation>
        {
            public override void Enter(ViewDeviceActivation root)
            {
                root.transform.Find("PageActivation").gameObject.SetActive(false);
                root.transform.Find("PageDisclaimer").gameObject.SetActive(false);
                root.transform.Find("PageConfirmation").gameObject.SetActive(false);
                root.transform.Find("PageAutoActivation").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Enter shows the page and Exit hides it again. The same pairing holds for the Disclaimer
        /// and Activation states below.
        /// </summary>
        private class StateStart : BRIREREL.Foundations.State<ViewDeviceActivation>
        {
            public override void Enter(ViewDeviceActivation root)
            {
                root.transform.Find("PageActivation").gameObject.SetActive(true);
            }
            public override void Exit(ViewDeviceActivation root)
            {
                root.transform.Find("PageActivation").gameObject.SetActive(false);

            }
        }

        private class StateDisclaimer : BRIREREL.Foundations.State<ViewDeviceActivation>
        {
            public override void Enter(ViewDeviceActivation root)
            {
                root.transform.Find("PageDisclaimer").gameObject.SetActive(true);

            }
            public override void Exit(ViewDeviceActivation root)
            {
                root.transform.Find("PageDisclaimer").gameObject.SetActive(false);
            }
        }

        private class StateActivation : BRIREREL.Foundations.State<ViewDeviceActivation>
        {
            public override void Enter(ViewDeviceActivation root)
            {
                root.transform.Find("PageConfirmation").gameObject.SetActive(true);
            }
            public override void Exit(ViewDeviceActivation root)
            {
                root.transform.Find("PageConfirmation").gameObject.SetActive(false);

            }
        }

        #endregion
    }

}
