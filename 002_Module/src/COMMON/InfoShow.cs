using System;
using System.Collections.Generic;
using Base.TOOL;
using UI;

namespace COMMON
{
    /// <summary>
    /// Shows the prompt view (MT_InfoShow, UI.ViewInfoShow). A prompt shown while one is open
    /// waits, with its own content, until the prompts before it have closed.
    /// </summary>
    public static class InfoShow
    {
        private static readonly Queue<object[]> mWaitingPrompts = new Queue<object[]>();

        public static void ShowPrompt(string content, Action action = null, string title = "", string buttonText = "")
        {
            Show(PromptType.Normal, title, content, action, null, buttonText, "", null, -1, null);
        }

        public static void ShowSelectPrompt(string content, Action confirmAction, Action cancelAction = null, string title = "",
            string cancelText = "", string confirmText = "")
        {
            Show(PromptType.Select, title, content, confirmAction, cancelAction, confirmText, cancelText, null, -1, null);
        }

        /// <summary>
        /// Lists the entries with the one at selected chosen; confirm calls selectAction with the
        /// chosen index.
        /// </summary>
        public static void ShowMultiSelectPrompt(List<string> entries, int selected, Action<int> selectAction, Action cancelAction = null,
            string title = "")
        {
            Show(PromptType.MultiSelect, title, "", null, cancelAction, "", "", entries, selected, selectAction);
        }

        /// <summary>
        /// Views count the open and close events of a prompt, so a close goes out only for an open
        /// prompt.
        /// </summary>
        public static void ClosePrompt()
        {
            if (U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_InfoShow))
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_InfoShow);
                ShowWaitingPrompt();
            }
        }

        /// <summary>
        /// Opens the prompt with the first waiting content when no prompt is open.
        /// </summary>
        public static void ShowWaitingPrompt()
        {
            // Instance makes the view root when none is listening yet.
            if (mWaitingPrompts.Count > 0 && !U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_InfoShow))
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_InfoShow);
                EventMachine.SendEvent(CommonEventID.Event_UIView_InfoShow, mWaitingPrompts.Dequeue());
            }
        }

        private static void Show(PromptType type, string title, string content, Action confirmAction, Action cancelAction,
            string confirmText, string cancelText, List<string> entries, int selected, Action<int> selectAction)
        {
            mWaitingPrompts.Enqueue(new object[] { type, title, content, confirmAction, cancelAction,
                confirmText, cancelText, entries, selected, selectAction });
            ShowWaitingPrompt();
        }
    }
}
