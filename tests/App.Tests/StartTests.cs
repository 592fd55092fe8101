/*
 * Checks start-up with no stored login: half a second in the login view is not yet shown, and two
 * seconds later both it and LogicRoot/Control exist.
 */
using UnityEngine;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void WithNoStoredLoginInitialisationLeadsToTheLoginView()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 0.5");
                Assert.Null(Engine.FindPath("UIViewRoot/ViewLoginAndRegister"));

                app.Do("wait 2");

                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewLoginAndRegister"));
                Assert.NotNull(Engine.FindPath("LogicRoot/Control"));
            }
        }
    }
}
