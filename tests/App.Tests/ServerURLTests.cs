using BRIREREL.Base.Service;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class ServerURLTests
    {
        [Fact]
        public void ReleaseAndDebugAddressesComeFromTheTable()
        {
            BRIRERELServerURLManager manager = BRIRERELServerURLManager.defaultManager();

            Assert.Equal("https://activation.example/api/v3/security/activation", manager.GetURLString(BRIRERELServerURL.RobotActivation));
            Assert.Equal("https://flight-staging.example/api/v3/security/activation", manager.GetURLString(BRIRERELServerURL.RobotActivation, true));
        }

        [Fact]
        public void LanguageExtraIsJoinedToTheAddressAndMissingExtraGivesNull()
        {
            BRIRERELServerURLManager manager = BRIRERELServerURLManager.defaultManager();

            string english = manager.GetURLStringWithLanguage(BRIRERELServerURL.ActivationTermOfUse, BRIRERELServerLanguage.English);

            Assert.EndsWith("/products-term-of-use-en.html", english);
            Assert.Null(manager.GetURLStringWithLanguage(BRIRERELServerURL.RobotActivation, BRIRERELServerLanguage.English));
        }
    }
}
