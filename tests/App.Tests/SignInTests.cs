/*
 * Drives the app end to end through RunningApp against the server at RunningApp.ServerUrl. Each
 * test scripts the login view with "type", "click" and "wait" commands passed to Do, then checks
 * AccountManager's login state and whether the login view is still in the scene. Server state and
 * saved files outlast a single RunningApp: the reset test uses the account registered in its first
 * block, and the stored-token test uses models saved in its first block. The "Engine" collection
 * keeps these tests from running in parallel with the others that share the engine.
 */
using Base.AppService;
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>Signing in against the web services' stand-in server, which .ci/run starts.</summary>
    [Collection("Engine")]
    public class SignInTests
    {
        /// <summary>
        /// Scene path of the login view. Its fields and buttons are addressed as children, and its
        /// absence after a wait is how a test tells that the view has closed.
        /// </summary>
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";

        /// <summary>
        /// The leading wait gives the login view time to appear, and the trailing one gives the
        /// server's reply time to arrive, so callers can assert as soon as this returns. The
        /// default account is the one the server accepts with Robot2024.
        /// </summary>
        private static void LogIn(RunningApp app, string password, string account = "learner@example.com")
        {
            app.Do("wait 2");
            app.Do("type " + kLogin + "/AccountInputField " + account);
            app.Do("type " + kLogin + "/PasswordInputField " + password);
            app.Do("click " + kLogin + "/ButtonLogin");
            app.Do("wait 3");
        }

        [Fact]
        public void HeldAccountLogsInAndLeavesTheLoginView()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app, "Robot2024");

                Assert.True(AccountManager.Instance.CheckIsLogin());
                // FindPath returns null once the login view is gone, so this shows that login
                // moved the app past it.
                Assert.Null(Engine.FindPath(kLogin));
            }
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndStays()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app, "Wrong2024");

                Assert.False(AccountManager.Instance.CheckIsLogin());
                Assert.NotNull(Engine.FindPath(kLogin));
                // The output of the tree command for the info view is searched for the server's
                // message text.
                Assert.Contains("Wrong account or password", app.Do("tree UIViewRoot/ViewInfoShow"));
            }
        }

        [Fact]
        public void PasswordResetBySmsCodeLetsTheNewPasswordSignInAndRefusesTheOldAndAWrongCode()
        {
            // A random eight-digit suffix gives each run a fresh number, and the exclusive upper
            // bound keeps it at eight digits. For example, Next returning 12345678 gives
            // "13912345678".
            string phone = "139" + System.Random.Shared.Next(10000000, 100000000);
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                app.Do("type " + kLogin + "/AccountInputField " + phone);
                app.Do("click " + kLogin + "/ButtonSendSmsCode");
                app.Do("wait 1");
                // SmsCodeSentTo fetches the code the server issued for this number and purpose, so
                // registration completes without a real phone.
                app.Do("type " + kLogin + "/SmsCodeInputField " + RunningApp.SmsCodeSentTo(phone, UserCenterSMSType.UserCenterSMSType_Register));
                app.Do("type " + kLogin + "/PasswordInputField Robot2024");
                app.Do("click " + kLogin + "/ButtonRegister");
                app.Do("wait 3");
                Assert.True(AccountManager.Instance.CheckIsLogin());
            }
            // A second app starts at the login view again, while the account registered above
            // stays on the server.
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                app.Do("type " + kLogin + "/AccountInputField " + phone);
                app.Do("click " + kLogin + "/ButtonSendResetSmsCode");
                app.Do("wait 1");
                string code = RunningApp.SmsCodeSentTo(phone, UserCenterSMSType.UserCenterSMSType_ResetPass);
                // Picks a code that cannot match the real one: "111111" when the real code is
                // "000000", otherwise "000000".
                app.Do("type " + kLogin + "/SmsCodeInputField " + (code == "000000" ? "111111" : "000000"));
                app.Do("type " + kLogin + "/PasswordInputField Reset2025");
                app.Do("click " + kLogin + "/ButtonResetPassword");
                app.Do("wait 2");
                Assert.Contains("Wrong SMS code", app.Do("tree UIViewRoot/ViewInfoShow"));

                // The same form is retried with the real code, and the logins that follow show
                // whether the reset took effect.
                app.Do("type " + kLogin + "/SmsCodeInputField " + code);
                app.Do("click " + kLogin + "/ButtonResetPassword");
                app.Do("wait 2");
                LogIn(app, "Robot2024", phone);
                // The old password must now be refused, and the new one accepted below.
                Assert.False(AccountManager.Instance.CheckIsLogin());
                LogIn(app, "Reset2025", phone);
                Assert.True(AccountManager.Instance.CheckIsLogin());
            }
        }

        [Fact]
        public void StoredLoginWhoseTokenTheServerNoLongerKnowsIsSentBackToLoginFromTheMenu()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app, "Robot2024");
                // The saved token is replaced with one the server does not know and written to
                // file, so the next app start finds a stored login.
                AccountManager.Instance.SignProfileModel.token = "expired";
                AccountManager.Instance.SaveModelsToFile();
            }
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl, true))
            {
                // Straight after start the stored login still counts. Only after the wait, once
                // the token has been refused, is it dropped and the login view shown.
                Assert.True(AccountManager.Instance.CheckIsLogin());

                app.Do("wait 4");

                Assert.False(AccountManager.Instance.CheckIsLogin());
                Assert.NotNull(Engine.FindPath(kLogin));
            }
        }

        [Fact]
        public void LogOutFromTheAccountViewReturnsToLogin()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app, "Robot2024");
                // Opens the account view through the open event directly, without any button
                // press.
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Account);
                app.Do("wait 0.1");
                // "Learner" is the nickname expected for the default account.
                Assert.Equal("Learner", Engine.FindPath("UIViewRoot/ViewAccount/NickNameText").GetComponent<Text>().text);

                app.Do("click UIViewRoot/ViewAccount/ButtonLogout");
                app.Do("wait 3");

                Assert.False(AccountManager.Instance.CheckIsLogin());
                Assert.NotNull(Engine.FindPath(kLogin));
            }
        }
    }
}
