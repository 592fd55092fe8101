/*
 * Receives push notification messages from the iOS and Android native layers and hands them to one
 * shared handler on the main thread. Null messages are dropped before dispatch. The handler logs
 * the title, content and URL, and replaces an empty title or content with localized default text.
 */
using Base.AppService;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using BRIREREL.Native.Android;
using BRIREREL.Native.iOS;
using UnityEngine;

namespace Module.Menu.View
{
    public class ViewPushNotification : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        void OnDestroy()
        {

        }

        void OnPushNotificationiOS(DJIiOSNotificationMessage notificationMessage)
        {
            if (notificationMessage != null)
            {
                // The message is marshalled onto the main thread, so OnPushNotification and its
                // localization lookups never run on the native callback's thread.
                BRIRERELThreading.Instance.DispatchOnMainThread(() =>
                {
                    OnPushNotification(notificationMessage.Title, notificationMessage.Content, notificationMessage.URL);
                });
            }
        }

        void OnPushNotificationAndroid(BRIRERELAndroidNotificationMessage notificationMessage)
        {
            if (notificationMessage != null)
            {
                BRIRERELThreading.Instance.DispatchOnMainThread(() =>
                {
                    OnPushNotification(notificationMessage.Title, notificationMessage.Content, notificationMessage.URL);
                });
            }
        }

        void OnPushNotification(string title, string content, string url)
        {
            Debuger.Log("log_ver1.0", "[ViewPushNotification] Recv Notification:  Title:" + title + " Content:" + content + " URL:" + url);
            // A null or empty title falls back to the localized "common_popup_normal" text.
            // Content falls back to "bulletin_no_bulletins" in the same way.
            if (string.IsNullOrEmpty(title))
            {
                title = Languages.GetTextByKey("common_popup_normal");
            }
            if (string.IsNullOrEmpty(content))
            {
                content = Languages.GetTextByKey("bulletin_no_bulletins");
            }

            
        }
    }
}
