/*
 * Shows queued toast messages one after another, plus a resident line that can be hidden.
 * mShowTimeLeft is the shared clock: above zero means a message is on screen. Update counts it
 * down in unscaled time, so a paused time scale does not freeze it. When the time runs out,
 * ShowNext takes the next queued message, or hides the panel and leaves the clock at zero so the
 * next toast starts at once. Two flags together decide whether the resident line shows.
 */
using System;
using System.Collections.Generic;
using COMMON;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The toast view (ModuleType MT_Toast) that Toast feeds. Event_UIView_Toast with a text, a
    /// ToastSheme and a direct flag queues a message: "Message" shows each for kShowTime seconds
    /// with its "Text" and the icon "Message/Icon/Sucess|Warning|Error"; a direct one goes first
    /// at once. Event_UIView_Toast with a language key alone sets the resident message
    /// ("Resident/Text"), which ToastEvent.ClearResidentToast removes and
    /// ToastEvent.HideResidentToast hides. The view stays open.
    /// </summary>
    public class ViewToast : UIView
    {
        private const float kShowTime = 2f;

        private readonly Queue<KeyValuePair<string, ToastSheme>> mMessages = new Queue<KeyValuePair<string, ToastSheme>>();
        /// <summary>
        /// Seconds the current message has left; zero or less means nothing is showing and the
        /// queue is idle.
        /// </summary>
        private float mShowTimeLeft;
        /// <summary>
        /// Set by a resident key and cleared by ClearResidentToast. Hiding leaves it set, so the
        /// resident message comes back when it is shown again.
        /// </summary>
        private bool mHasResident;
        private bool mResidentHidden;

        private void Awake()
        {
            EventMachine.Register(CommonEventID.Event_UIView_Toast, OnToast);
            EventMachine.Register(ToastEvent.ClearResidentToast, OnClearResidentToast);
            EventMachine.Register(ToastEvent.HideResidentToast, OnHideResidentToast);
            transform.Find("Message").gameObject.SetActive(false);
            transform.Find("Resident").gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Toast, OnToast);
            EventMachine.Unregister(ToastEvent.ClearResidentToast, OnClearResidentToast);
            EventMachine.Unregister(ToastEvent.HideResidentToast, OnHideResidentToast);
        }

        private void Update()
        {
            // Nothing is showing, so there is nothing to count down; OnToast restarts the clock
            // for a new message.
            if (mShowTimeLeft <= 0)
            {
                return;
            }
            mShowTimeLeft -= Time.unscaledDeltaTime;
            if (mShowTimeLeft <= 0)
            {
                ShowNext();
            }
        }

        private void OnToast(params object[] args)
        {
            // A single argument is the resident form: a language key that TextLanguages turns into
            // text and renews when the language changes.
            if (args.Length == 1)
            {
                mHasResident = true;
                transform.Find("Resident/Text").GetComponent<TextLanguages>().Key = (string)args[0];
                RefreshResident();
                return;
            }
            KeyValuePair<string, ToastSheme> message = new KeyValuePair<string, ToastSheme>((string)args[0], (ToastSheme)args[1]);
            // A direct message replaces the one on screen at once and restarts the full 2 s; the
            // queue waits behind it untouched.
            if ((bool)args[2])
            {
                Show(message);
                return;
            }
            mMessages.Enqueue(message);
            // Starts the queue only when idle; otherwise Update shows this message once the
            // current one runs out.
            if (mShowTimeLeft <= 0)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (mMessages.Count == 0)
            {
                // Leaving the clock at zero marks the view idle, so the next OnToast shows its
                // message at once.
                mShowTimeLeft = 0;
                transform.Find("Message").gameObject.SetActive(false);
                return;
            }
            Show(mMessages.Dequeue());
        }

        private void Show(KeyValuePair<string, ToastSheme> message)
        {
            Transform panel = transform.Find("Message");
            panel.gameObject.SetActive(true);
            // Moving the panel to the end of its parent's children draws it above the resident
            // message.
            panel.SetAsLastSibling();
            panel.Find("Text").GetComponent<Text>().text = message.Key;

            // The icon types share the scheme names, not their numbers.
            ToastIconType icon;
            // For example, a scheme named Warning selects the Warning icon; a scheme with no icon
            // type of the same name gets None, and the icon group is hidden.
            if (!Enum.TryParse(message.Value.ToString(), out icon))
            {
                icon = ToastIconType.None;
            }
            Transform icons = panel.Find("Icon");
            icons.gameObject.SetActive(icon != ToastIconType.None);
            // Only the matching icon stays on; for None all three are off.
            foreach (ToastIconType type in new[] { ToastIconType.Sucess, ToastIconType.Warning, ToastIconType.Error })
            {
                icons.Find(type.ToString()).gameObject.SetActive(type == icon);
            }
            mShowTimeLeft = kShowTime;
        }

        private void OnClearResidentToast(params object[] args)
        {
            mHasResident = false;
            RefreshResident();
        }

        private void OnHideResidentToast(params object[] args)
        {
            // True hides the resident message and false shows it again; its key and mHasResident
            // stay as they are.
            mResidentHidden = (bool)args[0];
            RefreshResident();
        }

        private void RefreshResident()
        {
            transform.Find("Resident").gameObject.SetActive(mHasResident && !mResidentHidden);
        }
    }
}
