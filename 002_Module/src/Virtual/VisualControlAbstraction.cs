/*
 * Translates a control message's path into a VirtualControlEvent and broadcasts it twice. The
 * first send is under that event, and the second is under All with the event as the first
 * argument.
 */
using COMMON;

namespace Virtual
{
    public class VisualControlAbstraction : VirtualMessageAbstraction
    {
        /// <summary>
        /// This handler keeps no state and sends no commands, so a stop needs no work here.
        /// </summary>
        public override void Stop(params object[] args)
        {
        }

        public override void OnReceivedMessage(VirtualWebMessage msg)
        {
            // Start is the default, so a path not listed below is broadcast as a Start event.
            VirtualControlEvent e = VirtualControlEvent.Start;
            switch (msg.Path)
            {
                case "start":
                    e = VirtualControlEvent.Start;
                    break;
                case "complete":
                    e = VirtualControlEvent.Complete;
                    break;
                case "stop":
                    e = VirtualControlEvent.Stop;
                    break;
                case "save":
                    e = VirtualControlEvent.Save;
                    break;
                case "python":
                    e = VirtualControlEvent.PythonCode;
                    break;
                case "runBlock":
                    e = VirtualControlEvent.RunBlock;
                    break;
                case "goMenu":
                    e = VirtualControlEvent.GoProgramListMenu;
                    break;
                case "bookBattery":
                    e = VirtualControlEvent.StartPushBatteryPercent;
                    break;
                case "closeBattery":
                    e = VirtualControlEvent.StopPushBatteryPercent;
                    break;
                case "bookWifiSignal":
                    e = VirtualControlEvent.StartPushWifiQuality;
                    break;
                case "closeWifiSignal":
                    // closeWifiSignal sends StopPushWifiQuality.
                    e = VirtualControlEvent.StopPushWifiQuality;
                    break;
                case "bookCarStatus":
                    e = VirtualControlEvent.StartPushScratchState;
                    break;
                case "closeCarStatus":
                    e = VirtualControlEvent.StopPushScratchState;
                    break;
                case "bookConnectStatus":
                    e = VirtualControlEvent.StartPushConnectionStatus;
                    break;
                case "closeConnectionStatus":
                    e = VirtualControlEvent.StopPushConnectionStatus;
                    break;
                case "toggleWebPageFullScreen":
                    e = VirtualControlEvent.toggleWebPageFullScreen;
                    break;
                case "connectCar":
                    e = VirtualControlEvent.GoConnectCar;
                    break;
                case "playAudio":
                    e = VirtualControlEvent.PlayAudio;
                    break;
                case "goHome":
                    e = VirtualControlEvent.GoHome;
                    break;
                case "loginExpired":
                    e = VirtualControlEvent.loginExpired;
                    break;
                case "goProgramEditPage":         //打开保存的
                    e = VirtualControlEvent.GoProgramEditPage;
                    break;
                case "goGuideMenu":
                    e = VirtualControlEvent.GoGuideMenu;
                    break;
            }
            // Listeners for a single event receive only the message. Listeners for All receive
            // both the event and the message, so one handler can watch every control path.
            EventMachine.SendEvent(e, msg);
            EventMachine.SendEvent(VirtualControlEvent.All, e, msg);
        }
    }
}
