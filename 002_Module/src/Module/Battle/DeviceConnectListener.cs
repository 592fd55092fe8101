/*
 * Watches the robot connection during a battle and sends the player back to the lobby if the link
 * stays down. Awake picks a real or simulated controller and subscribes to connection, app
 * background/foreground and Wi-Fi SSID events, and OnDestroy removes each of them. Native
 * background/foreground callbacks are turned into an EventID_InBackground event, which
 * OnInBackground consumes to switch isBattleState. While that flag is set, a lost connection shows
 * a prompt and starts a ten-step countdown coroutine that a reconnect stops. SSID changes are
 * forwarded as an event, except for the first SSID recorded.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using UnityEngine;

namespace Module.Battle
{
    public class DeviceConnectListener : MonoBehaviour
    {
        /// <summary>
        /// Set once in Awake; the simulator flag decides whether it drives a simulated or a real
        /// connection.
        /// </summary>
        protected IControl mController;
        private bool isBattleState = false;
        /// <summary>
        /// "none" marks that no SSID has been recorded yet, so the first real SSID is stored
        /// without an event.
        /// </summary>
        private string mWifiName = "none";

        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);
            EventMachine.Register(CommonEventID.EventID_InBackground, OnInBackground);
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground += OnEnterBackground;
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground += OnEnterForeground;
            BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnWifiSSIDChange;
            // Seeds mWifiName from the current SSID. Because mWifiName is still "none" here, this
            // call sends no change event.
            OnWifiSSIDChange(BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().SSID);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.EventID_InBackground, OnInBackground);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground -= OnEnterBackground;
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground -= OnEnterForeground;
            BRIREREL.Base.Service.BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnWifiSSIDChange;
        }

        private void Start()
        {
            isBattleState = true;
            // One delayed check after startup, because a link already lost before this listener
            // subscribed raises no connection event.
            Singleton<ClockMachine>.Instance.CreateClock(2, delegate
            {
                if (!mController.IsConnect())
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("battle_loseconnect"), delegate { }, Languages.GetTextByKey("common_popup_normal"), "");
                    // The string overload is used both here and in the StopCoroutine call, because
                    // in Unity StopCoroutine(string) only stops coroutines started by name.
                    StartCoroutine("DeviceDisconnectCountdown");
                }
            });
        }

        private void OnInBackground(params object[] args)
        {
            // Entering the background clears the battle flag and returning to the foreground
            // sets it back, so connection changes are ignored only while the app is backgrounded.
            if ((bool)args[0])
            {
                isBattleState = false;
            }
            else
            {
                isBattleState = true;
            }
        }

        private void OnRobomasterSystemConnection(params object[] args)
        {
            var connect = (bool)args[0];
            // While backgrounded, connection changes are ignored and no countdown starts.
            if (isBattleState)
            {
                if (!connect)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("battle_loseconnect"), delegate { }, Languages.GetTextByKey("common_popup_normal"), "");
                    StartCoroutine("DeviceDisconnectCountdown");
                }
                else
                {
                    InfoShow.ClosePrompt();
                    StopCoroutine("DeviceDisconnectCountdown");
                    Debuger.Log("log_ver1.0", "DeviceConnectListener----->小车重新连接上了，获取游戏状态");
                    // A reconnect alone is not enough: the game-running flag is read back, and if
                    // the game is no longer running the player is sent to the lobby.
                    mController.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning, delegate(object[] objects)
                    {
                        if (!(bool)objects[0])
                        {
                            Debuger.Log("log_ver1.0", "DeviceConnectListener----->小车重新连接上了，状态错误，踢出房间");
                            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
                            InfoShow.ClosePrompt();
                            // The prompt is closed first and the new one is shown after a delay of
                            // 0.5, so it appears after the lobby switch rather than being closed
                            // along with the old one.
                            Singleton<ClockMachine>.Instance.CreateClock(0.5f, delegate
                            {
                                InfoShow.ShowPrompt(Languages.GetTextByKey("battle_check_robot_status"), delegate { }, Languages.GetTextByKey("common_popup_normal"), "");
                            });
                        }
                        else
                        {
                            Debuger.Log("log_ver1.0", "DeviceConnectListener----->小车重新连接上了,状态正常");
                        }
                    });
                }
            }
        }

        private global::System.Collections.IEnumerator DeviceDisconnectCountdown()
        {
            // Ten waits of one second each, so about 10 seconds pass before leaving the battle
            // unless a reconnect stops the coroutine first.
            for (var clock = 10; clock > 0; clock -= 1)
                yield return new WaitForSeconds(1);
            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
            InfoShow.ClosePrompt();
            Singleton<ClockMachine>.Instance.CreateClock(0.5f, delegate
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("battle_checkconnect"), delegate { }, Languages.GetTextByKey("common_popup_normal"), "");
            });
        }

        //app进入后台
        void OnEnterBackground()
        {
            Debug.Log("[UC] APP Enter Background！！");
            // Broadcast rather than called directly, so OnInBackground and any other listeners of
            // this event all receive it.
            EventMachine.SendEvent(CommonEventID.EventID_InBackground, new object[] { true });
        }

        //app进入前台
        void OnEnterForeground()
        {
            Debug.Log("[UC] APP Enter Foreground！！");
            EventMachine.SendEvent(CommonEventID.EventID_InBackground, new object[] { false });
        }

        void OnWifiSSIDChange(string wifiName)
        {
            // Repeated reports of the same SSID are dropped. For example, "none"→"A" only records
            // A, "A"→"A" does nothing, and "A"→"B" sends B.
            if(mWifiName != wifiName)
            {
                if (mWifiName != "none")
                {
                    EventMachine.SendEvent(CommonEventID.EventID_WifiSSIDChange, wifiName);
                }
                mWifiName = wifiName;
            }
        }
    }
}
