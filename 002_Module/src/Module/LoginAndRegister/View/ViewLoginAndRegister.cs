using Base.AppService;
using Base.ExceptionHandler;
using BRIREREL.Robot.Service;
using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.LoginAndRegister.View
{
    /// <summary>
    /// Login screen (MT_LoginAndRegister): "AccountInputField" takes an e-mail address or a phone number (+86),
    /// "PasswordInputField" the password. "ButtonLogin" logs in, "ButtonRegister" registers the account (a phone
    /// number needs the code that "ButtonSendSmsCode" has sent, typed in "SmsCodeInputField") and logs in.
    /// Signed in, it sends Event_Logic_LoginSucess; a refusal shows the service's message and the screen stays.
    /// </summary>
    public class ViewLoginAndRegister : UIView
    {
        private InputField mAccountInput;
        private InputField mPasswordInput;
        private InputField mSmsCodeInput;

        private void Awake()
        {
            mAccountInput = transform.Find("AccountInputField").GetComponent<InputField>();
            mPasswordInput = transform.Find("PasswordInputField").GetComponent<InputField>();
            mSmsCodeInput = transform.Find("SmsCodeInputField").GetComponent<InputField>();
            transform.Find("ButtonLogin").GetComponent<Button>().onClick.AddListener(OnLoginButtonClick);
            transform.Find("ButtonRegister").GetComponent<Button>().onClick.AddListener(OnRegisterButtonClick);
            transform.Find("ButtonSendSmsCode").GetComponent<Button>().onClick.AddListener(OnSendSmsCodeButtonClick);
        }

        private bool IsEmail
        {
            get { return mAccountInput.text.Contains("@"); }
        }

        private void OnLoginButtonClick()
        {
            COMMON.Waitting.ShowWaitting();
            if (IsEmail)
            {
                UserCenterManager.loginWithEmail(mAccountInput.text, mPasswordInput.text, null, OnSignInReply, OnRequestFailure);
            }
            else
            {
                UserCenterManager.loginWithPhone(mAccountInput.text, mPasswordInput.text, null, OnSignInReply, OnRequestFailure);
            }
        }

        private void OnRegisterButtonClick()
        {
            COMMON.Waitting.ShowWaitting();
            if (IsEmail)
            {
                UserCenterManager.registWithEmail(mAccountInput.text, mPasswordInput.text, null, false, OnSignInReply, OnRequestFailure);
            }
            else
            {
                UserCenterManager.registWithPhone(mAccountInput.text, mPasswordInput.text, mSmsCodeInput.text, false, OnSignInReply, OnRequestFailure);
            }
        }

        private void OnSendSmsCodeButtonClick()
        {
            UserCenterManager.retriveSMSCode(mAccountInput.text, UserCenterSMSType.UserCenterSMSType_Register, (response) =>
            {
                if (response.code != 0)
                {
                    InfoShow.ShowPrompt(response.message);
                }
            }, OnRequestFailure);
        }

        /// <summary>
        /// Signed in, the reply is that of the profile query that follows; refused, that of the sign-in call.
        /// </summary>
        private void OnSignInReply(BRIRERELResponse response)
        {
            COMMON.Waitting.CloseWitting();
            if (AccountManager.Instance.CheckIsLogin())
            {
                EventMachine.SendEvent(CommonEventID.Event_Logic_LoginSucess);
            }
            else
            {
                InfoShow.ShowPrompt(response.message);
            }
        }

        private void OnRequestFailure(SkypixelError error)
        {
            COMMON.Waitting.CloseWitting();
            InfoShow.ShowPrompt(error.message);
        }
    }
}
