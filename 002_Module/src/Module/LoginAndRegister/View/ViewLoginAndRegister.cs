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
    /// number needs the code that "ButtonSendSmsCode" has sent, typed in "SmsCodeInputField") and logs in; a password
    /// the service finds weak is refused first. "ButtonResetPassword" sets the typed password on a phone account with
    /// the code that "ButtonSendResetSmsCode" has sent, or has a reset mail sent to an e-mail address.
    /// Signed in, it sends Event_Logic_LoginSucess; a refusal shows the service's message and the screen stays.
    /// Where the service asks for a picture code, "VerifyCodeImage" shows it and "VerifyCodeInputField" takes it.
    /// </summary>
    public class ViewLoginAndRegister : UIView
    {
        private InputField mAccountInput;
        private InputField mPasswordInput;
        private InputField mSmsCodeInput;
        private InputField mVerifyCodeInput;
        private Image mVerifyCodeImage;

        private void Awake()
        {
            mAccountInput = transform.Find("AccountInputField").GetComponent<InputField>();
            mPasswordInput = transform.Find("PasswordInputField").GetComponent<InputField>();
            mSmsCodeInput = transform.Find("SmsCodeInputField").GetComponent<InputField>();
            mVerifyCodeInput = transform.Find("VerifyCodeInputField").GetComponent<InputField>();
            mVerifyCodeImage = transform.Find("VerifyCodeImage").GetComponent<Image>();
            mVerifyCodeImage.gameObject.SetActive(false);
            transform.Find("ButtonLogin").GetComponent<Button>().onClick.AddListener(OnLoginButtonClick);
            transform.Find("ButtonRegister").GetComponent<Button>().onClick.AddListener(OnRegisterButtonClick);
            transform.Find("ButtonSendSmsCode").GetComponent<Button>().onClick.AddListener(() => OnSendSmsCodeButtonClick(UserCenterSMSType.UserCenterSMSType_Register));
            transform.Find("ButtonSendResetSmsCode").GetComponent<Button>().onClick.AddListener(() => OnSendSmsCodeButtonClick(UserCenterSMSType.UserCenterSMSType_ResetPass));
            transform.Find("ButtonResetPassword").GetComponent<Button>().onClick.AddListener(OnResetPasswordButtonClick);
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
                UserCenterManager.loginWithEmail(mAccountInput.text, mPasswordInput.text, mVerifyCodeInput.text, OnSignInReply, OnRequestFailure);
            }
            else
            {
                UserCenterManager.loginWithPhone(mAccountInput.text, mPasswordInput.text, mVerifyCodeInput.text, OnSignInReply, OnRequestFailure);
            }
        }

        private void OnRegisterButtonClick()
        {
            COMMON.Waitting.ShowWaitting();
            UserCenterManager.verifyPassword(mPasswordInput.text, (response) =>
            {
                if (response.code != 0)
                {
                    ShowReply(response);
                }
                else if (IsEmail)
                {
                    UserCenterManager.registWithEmail(mAccountInput.text, mPasswordInput.text, mVerifyCodeInput.text, false, OnSignInReply, OnRequestFailure);
                }
                else
                {
                    UserCenterManager.registWithPhone(mAccountInput.text, mPasswordInput.text, mSmsCodeInput.text, false, OnSignInReply, OnRequestFailure);
                }
            }, OnRequestFailure);
        }

        private void OnResetPasswordButtonClick()
        {
            COMMON.Waitting.ShowWaitting();
            if (IsEmail)
            {
                UserCenterManager.resetPassWithEmail(mAccountInput.text, mVerifyCodeInput.text, ShowReply, OnRequestFailure);
                return;
            }
            UserCenterManager.verifyPhone(mAccountInput.text, mSmsCodeInput.text, UserCenterSMSType.UserCenterSMSType_ResetPass, (response) =>
            {
                if (response.code != 0)
                {
                    ShowReply(response);
                }
                else
                {
                    UserCenterManager.resetPassWithPhone(mAccountInput.text, mPasswordInput.text, mSmsCodeInput.text, ShowReply, OnRequestFailure);
                }
            }, OnRequestFailure);
        }

        private void OnSendSmsCodeButtonClick(UserCenterSMSType smsType)
        {
            UserCenterManager.retriveSMSCode(mAccountInput.text, smsType, (response) =>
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
                ShowReply(response);
            }
        }

        /// <summary>
        /// Shows the service's message, and the picture code where the service asks for one.
        /// </summary>
        private void ShowReply(BRIRERELResponse response)
        {
            COMMON.Waitting.CloseWitting();
            if (response.code == (int)LoginAndRegisterErrorCode.ucLoginErrCode_NeedVerification
                || response.code == (int)LoginAndRegisterErrorCode.ucLoginErrCode_WrongVerifyCode)
            {
                UserCenterManager.fetchVerifyCodeImage((sprite) =>
                {
                    mVerifyCodeImage.sprite = sprite;
                    mVerifyCodeImage.gameObject.SetActive(true);
                }, OnRequestFailure);
            }
            InfoShow.ShowPrompt(response.message);
        }

        private void OnRequestFailure(SkypixelError error)
        {
            COMMON.Waitting.CloseWitting();
            InfoShow.ShowPrompt(error.message);
        }
    }
}
