/*
 * Brings up the robot SDK's services in a fixed order and tears them down in reverse: the Unity
 * bridge and command controller first, then the firmware-upgrade, video and connection
 * controllers, with the connection bound to the default network manager.
 */
using BRIREREL.Base.Service;
using BRIREREL.Robot.Advance;
using BRIREREL.Robot.Service;
using BRIREREL.Robot.Service.Internal;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Starts the link to the robot and holds the SDK's services; they are null until Init.
    /// </summary>
    public class BRIRERELServiceManager : Singleton<BRIRERELServiceManager>
    {
        public BRIRERELCommandController Command { get; private set; }

        public BRIRERELConnectionController Connection { get; private set; }

        public BRIRERELFirmwareUpgradeController FirmwareUpgrade { get; private set; }

        public BRIRERELVideoController Video { get; private set; }

        /// <summary>
        /// The bridge first: the services register their handlers with it.
        /// </summary>
        public void Init()
        {
            BRIRERELUnityBridge.Instance().Init();
            BRIRERELCommandController command = BRIRERELCommandController.Instance();
            command.Init();
            Command = command;
            FirmwareUpgrade = new BRIRERELFirmwareUpgradeController();
            Video = new BRIRERELVideoController();
            Connection = new BRIRERELConnectionController();
            Connection.Init(BRIRERELNetworkManager.DefaultManager());
        }

        /// <summary>
        /// This is the reverse of Init: the connection closes first, then the firmware handler is
        /// unregistered, and the bridge shuts down last and only when Command was set, so calling
        /// this before Init leaves the bridge alone.
        /// </summary>
        public override void UnInitSingleton()
        {
            if (Connection != null)
            {
                Connection.UnInit();
                Connection = null;
            }
            if (FirmwareUpgrade != null)
            {
                BRIRERELUnityBridge.Instance().UnregisterEventHandler(FirmwareUpgrade);
                FirmwareUpgrade = null;
            }
            if (Command != null)
            {
                Command.UnInit();
                Command = null;
                BRIRERELUnityBridge.Instance().UnInit();
            }
            Video = null;
            // Clears the shared instance, so the next Instance access builds a fresh manager whose
            // services stay null until Init.
            base.UnInitSingleton();
        }
    }
}
