using System;
using Base.TOOL;
using UI;

namespace COMMON
{
    /// <summary>
    /// Short messages shown one after another by the toast view (MT_Toast, UI.ViewToast), and the
    /// resident message that stays until it is cleared. While ToastAction is set (a web page
    /// covers the screen), MakeMessage hands the message to it instead.
    /// </summary>
    public static class Toast
    {
        public static Action<string, ToastSheme> ToastAction;

        public static void MakeMessage(string text, ToastSheme sheme)
        {
            if (ToastAction != null)
            {
                ToastAction(text, sheme);
                return;
            }
            Send(text, sheme, false);
        }

        /// <summary>
        /// Shows the message in the toast view at once, in front of the queued ones, whatever
        /// ToastAction is.
        /// </summary>
        public static void MakeDirectMessage(string text, ToastSheme sheme)
        {
            Send(text, sheme, true);
        }

        /// <summary>
        /// Shows the text of a language key until ClearCurrentResidentMessage.
        /// </summary>
        public static void MakeResidentMessage(string key)
        {
            OpenView();
            EventMachine.SendEvent(CommonEventID.Event_UIView_Toast, key);
        }

        /// <summary>
        /// Hides the resident message while a screen that needs the space is open; false shows it
        /// again.
        /// </summary>
        public static void HideResidentMessage(bool hide)
        {
            OpenView();
            EventMachine.SendEvent(ToastEvent.HideResidentToast, hide);
        }

        public static void ClearCurrentResidentMessage()
        {
            OpenView();
            EventMachine.SendEvent(ToastEvent.ClearResidentToast);
        }

        private static void Send(string text, ToastSheme sheme, bool direct)
        {
            OpenView();
            EventMachine.SendEvent(CommonEventID.Event_UIView_Toast, text, sheme, direct);
        }

        private static void OpenView()
        {
            // Instance makes the view root when none is listening yet.
            if (!U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Toast))
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Toast);
            }
        }
    }
}
