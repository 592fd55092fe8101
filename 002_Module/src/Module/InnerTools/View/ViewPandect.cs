/*
 * Fills an overview panel with version strings. The app's own version is written once in Awake. It
 * then registers one listener per firmware key with the shared service manager's Command object,
 * each using this component as the owner. Each listener writes the received StringValue into its
 * own Text node under Viewport/Content. The claw version listener is registered only after the
 * claw connection key reports true. OnDestroy calls StopListening with the same owner object,
 * ending the registrations made here.
 */
using BRIREREL;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewPandect : UITool
    {
        /// <summary>
        /// Returned as the panel's display name for the UITool base class.
        /// </summary>
        public override string GetName() { return "纵览"; }

        void Awake()
        {
           // Application.version is Unity's application version for the running build, so this
           // label is filled immediately and needs no device reply.
           transform.Find("Viewport/Content/AppVersionNode/Text").GetComponent<Text>().text = Application.version;

            // Every block below follows this pattern: the callback writes only when
            // result.Succeeded, so a failed read leaves the label with whatever text the prefab
            // already holds. The node is looked up again with transform.Find on every callback
            // rather than cached.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELMainControllerFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/FlightControllerFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/CameraFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/GimbalFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterWaterGunFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/WaterGunFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);
            
            // The six armor keys share one node and write to Text1 through Text6, each prefixed
            // with its index. For example, a successful StringValue S on the third key becomes "3
            // - S" in Text3, so the labels can be told apart within the group.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion1, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text1").GetComponent<Text>().text = "1 - " + result.Value.StringValue;
                }
            }, true);
            
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion2, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text2").GetComponent<Text>().text = "2 - " + result.Value.StringValue;
                }
            }, true);
            
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion3, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text3").GetComponent<Text>().text = "3 - " + result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion4, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text4").GetComponent<Text>().text = "4 - " + result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion5, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text5").GetComponent<Text>().text = "5 - " + result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion6, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ArmorFirmwareNode/Text6").GetComponent<Text>().text = "6 - " + result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/VisionFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELPerceptionFirmwareVersion, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/PerceptionFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            // The four ESC keys use the same numbered scheme as the armor keys, filling Text1
            // through Text4 of the ElectronicTurnFirmwareNode with "1 - " to "4 - " prefixes.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCFirmwareVersion1, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                     transform.Find("Viewport/Content/ElectronicTurnFirmwareNode/Text1").GetComponent<Text>().text = "1 - " + result.Value.StringValue;
                 }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCFirmwareVersion2, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                     transform.Find("Viewport/Content/ElectronicTurnFirmwareNode/Text2").GetComponent<Text>().text = "2 - " + result.Value.StringValue;
                 }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCFirmwareVersion3, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                     transform.Find("Viewport/Content/ElectronicTurnFirmwareNode/Text3").GetComponent<Text>().text = "3 - " + result.Value.StringValue;
                 }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCFirmwareVersion4, this, delegate(BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                     transform.Find("Viewport/Content/ElectronicTurnFirmwareNode/Text4").GetComponent<Text>().text = "4 - " + result.Value.StringValue;
                 }
            }, true);

            // The system, CAN and Scratch firmware strings each get their own node, written
            // without any prefix.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/Robomaster1860FirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCANFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/Robomaster1860CANFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/Robomaster1860ScratchFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalESCFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/GimbalElectronicFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterBatteryFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/BatteryFirmwareNode/Text").GetComponent<Text>().text = result.Value.StringValue;
                }
            }, true);

            // The claw version is not subscribed directly; this listener on the connection state
            // decides when to subscribe to it.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterClawConnection, this, delegate (BRIREREL.BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    // This log line is written on every successful connection result, including
                    // ones whose BoolValue is false.
                    BRIREREL.Foundations.Debuger.Log("Claw: Claw Connected...");
                    // Only a true connection value leads to the nested subscription; a false value
                    // subscribes to nothing, and any claw text already shown is left as it is.
                    if (result.Value.BoolValue)
                    {
                        // Each true connection result makes a further StartListeningOnKey call for
                        // the claw version key, registered under the same owner so the
                        // StopListening call in OnDestroy also covers it.
                        BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterClawFirmwareVersion, this, delegate (BRIREREL.BRIRERELResult clawResult)
                        {
                            if (clawResult.Succeeded)
                            {
                                transform.Find("Viewport/Content/ClawFirmwareNode/Text").GetComponent<Text>().text = clawResult.Value.StringValue;
                            }
                        }, true);
                    }
                }
            }, true);
        }

        void OnDestroy()
        {
            // Passing this owner matches the second argument of every StartListeningOnKey call in
            // Awake, including the nested claw one.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }
    }
}
