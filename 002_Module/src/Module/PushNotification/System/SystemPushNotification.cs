/*
 * Delivers URLs from mobile push notifications to an in-app web page, either at once or after the
 * menu has finished loading. Native iOS and Android callbacks are moved to the main thread and
 * funnel into OnPushNotification, which drops empty or non-https URLs. If the controller reports
 * the main configuration page and the internet is reachable, the web page module is opened and
 * told to load the URL; on any other page the URL is kept in LatestURL. start and stop register
 * view open and close events: opening the menu arms a flag, and the next close of the loading view
 * opens the saved page.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Native.Android;
using BRIREREL.Native.iOS;
using LOGIC;
using System;
using UnityEngine;

namespace Module.PushNotification.System
{
    public class SystemPushNotification : ISystem
    {
        private const string LogTAG = "SystemPushNotification";

        private string LatestURL;
        private IControl mController;
        /// <summary>
        /// Set when the menu view opens and cleared on the next loading-view close, so a stored URL
        /// is shown only after the menu has finished loading.
        /// </summary>
        private bool isWaitingMenuLoadingEnd;
        public void start()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);
        }

        public void stop()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
        }

        public void update()
        {
        }

        private void OnUIViewOpen(params object[] args)
        {
            ModuleType open = (ModuleType)args[0];
            if (open == ModuleType.MT_Menu)
            {
                isWaitingMenuLoadingEnd = true;
            }
        }

        private void OnUIViewClose(params object[] args)
        {
            ModuleType close = (ModuleType)args[0];

            if (close == ModuleType.MT_Loading && isWaitingMenuLoadingEnd)
            {
                // If the internet is unreachable here, the URL stays stored but the flag is still
                // cleared, so the URL waits for the next menu open.
                if (!string.IsNullOrEmpty(LatestURL) && BRIRERELNetworkManager.DefaultManager().InternetReachable)
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_WebPage);
                    EventMachine.SendEvent(CommonEventID.Event_LoadWebPage, LatestURL);
                    LatestURL = null;
                }
                isWaitingMenuLoadingEnd = false;
            }
        }

        private void OnPushNotificationiOS(DJIiOSNotificationMessage notificationMessage)
        {
            if (notificationMessage != null)
            {
                // The handling is dispatched to the main thread, and the events it sends and the
                // controller query run there.
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                {
                    OnPushNotification(notificationMessage.Title, notificationMessage.Content, notificationMessage.URL);
                });
            }
        }

        private void OnPushNotificationAndroid(BRIRERELAndroidNotificationMessage notificationMessage)
        {
            if (notificationMessage != null)
            {
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                {
                    OnPushNotification(notificationMessage.Title, notificationMessage.Content, notificationMessage.URL);
                });
            }
        }

        private void OnPushNotification(string title, string content, string url)
        {
            Debuger.Log(LogTAG, "Recv Notification:  " +
                                          "Title:" + title + " " +
                                          "Content:" + content + " " +
                                          "URL:" + url);

            if (string.IsNullOrEmpty(url))
            {
                Debuger.Log(LogTAG, "Notification url is empty");
                return;
            }

            // Only URLs beginning with https pass; a plain http URL is rejected with an error log.
            if (!url.StartsWith("https"))
            {
                Debuger.Error(LogTAG, "web page only support https url, url:" + url);
                return;
            }

            if (mController.GetCurrState() == BRIRERELAppPage.DJIAPP_DJIROBOCONFIGMAINPAGE)
            {
                if (BRIRERELNetworkManager.DefaultManager().InternetReachable)
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_WebPage);
                    EventMachine.SendEvent(CommonEventID.Event_LoadWebPage, url);
                }
                else
                {
                    // When offline on the main page, the URL is discarded instead of stored.
                    Debuger.Error(LogTAG, "network is not reachable");
                }
            }
            else
            {
                // A newer notification overwrites an earlier stored URL, so only the latest one is
                // kept.
                LatestURL = url;
                Debuger.Log(LogTAG, "暂存url");
            }
        }
    }
}
