/*
 * Drives a popup that walks the user through device-activation connection steps. ShowPrompt stores
 * optional OK and Cancel callbacks, activates the object, then sets Step. The Step setter plays
 * the matching animator state on the root Animator and on the Animator under Panel/ConnectState.
 * Instance points at whichever component last ran Awake, so other code can reach the prompt. OnOK
 * and OnCancel serve as button hooks, and Cancel also hides the prompt.
 */
using COMMON;
using UnityEngine;
using UnityEngine.UI;

namespace Module.DeviceActivation
{
    public class InfoShowConnect : MonoBehaviour
    {
        public static InfoShowConnect Instance;

        // Steps of the activation prompt; 1 and 5 send the user to the phone's Wi-Fi settings.
        public const int STATE_ConnectInternet = 0;
        public const int STATE_ErrorRecoveryConnectInternetr = 1;
        public const int STATE_WaitServerReminds = 2;
        public const int STATE_ErrorServerReminds = 3;
        public const int STATE_ActivatingRobot = 4;
        public const int STATE_ErrorActivateFailedNoWIFI = 5;
        public const int STATE_FailActivationReminds = 6;
        public const int STATE_ErrorActivateAndRetryByNet = 7;
        public const int STATE_ActivationSuccessful = 8;

        private int mStep;
        /// <summary>
        /// Both animators are looked up on first use and then cached. Example: Step = 5 plays
        /// "State5_IOS" on the root animator but plain "State5" on the connect-state animator. If
        /// Panel/ConnectState is missing, Find returns null and the GetComponent call throws.
        /// </summary>
        public int Step { get => mStep; set { mStep = value; if (mAnimator == null) { mAnimator = GetComponent<Animator>(); } string state = "State" + mStep; 
                    if (Step == 1 || Step == 5)
                    {
                        state += "_IOS";
                    }
                    mAnimator.Play(state);
                    //转接板状态画面
                    if(mConnectAnimator == null)
                    {
                        mConnectAnimator = transform.Find("Panel/ConnectState").GetComponent<Animator>();
                    }
                    mConnectAnimator.Play("State" + mStep);
            } }

        /// <summary>
        /// Both callbacks are replaced on every ShowPrompt call, so a prompt shown without them
        /// drops any earlier callbacks.
        /// </summary>
        private global::System.Action mOKAction;
        private global::System.Action mCancelAction;

        private Animator mAnimator;
        private Animator mConnectAnimator;
        private void Awake()
        {
            Instance = this;

        }
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="step">第几步</param>
        /// <param name="okAction">"开始激活"执行的Action</param>
        /// <param name="cancelAction">"返回"执行的Action</param>
        public void ShowPrompt( int step,global::System.Action okAction = null, global::System.Action cancelAction = null)
        {
            mOKAction = okAction;
            mCancelAction = cancelAction;
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
            // Step is set once the object is active: an inactive animator drops the state it is
            // asked to play.
            Step = step;
        }
        public void ClosePrompt()
        {
            if (gameObject.activeSelf == true)
            {
                gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// The prompt stays open after OK; closing it is left to the callback or to ClosePrompt.
        /// </summary>
        public void OnOK()
        {
            mOKAction?.Invoke();
        }

        public void OnCancel()
        {
            // The callback runs before the object is deactivated, so it still sees the prompt
            // active.
            mCancelAction?.Invoke();
            gameObject.SetActive(false);
        }
    }

}
