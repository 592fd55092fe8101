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
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";

        private static void LogIn(RunningApp app, string password)
        {
            app.Do("wait 2");
            app.Do("type " + kLogin + "/AccountInputField learner@example.com");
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
                Assert.Contains("Wrong account or password", app.Do("tree UIViewRoot/ViewInfoShow"));
            }
        }

        [Fact]
        public void StoredLoginWhoseTokenTheServerNoLongerKnowsIsSentBackToLoginFromTheMenu()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app, "Robot2024");
                AccountManager.Instance.SignProfileModel.token = "expired";
                AccountManager.Instance.SaveModelsToFile();
            }
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl, true))
            {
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
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Account);
                app.Do("wait 0.1");
                Assert.Equal("Learner", Engine.FindPath("UIViewRoot/ViewAccount/NickNameText").GetComponent<Text>().text);

                app.Do("click UIViewRoot/ViewAccount/ButtonLogout");
                app.Do("wait 3");

                Assert.False(AccountManager.Instance.CheckIsLogin());
                Assert.NotNull(Engine.FindPath(kLogin));
            }
        }
    }
}
