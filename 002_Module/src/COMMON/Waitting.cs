using Base.TOOL;
using UI;

namespace COMMON
{
    /// <summary>
    /// Drives the waiting overlay (MT_Waitting, Module.Waitting.View.ViewWaitting), which also
    /// closes itself when the logic state changes.
    /// </summary>
    public static class Waitting
    {
        public static bool Value
        {
            get { return U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Waitting); }
            set
            {
                if (value)
                {
                    ShowWaitting();
                }
                else
                {
                    CloseWitting();
                }
            }
        }

        /// <summary>
        /// Opens the overlay; a text, when given, is shown on it.
        /// </summary>
        public static void ShowWaitting(string text = null)
        {
            // Instance makes the view root when none is listening yet.
            if (!U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Waitting))
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Waitting);
            }
            if (text != null)
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Watting, text);
            }
        }

        /// <summary>
        /// Views count the open and close events of the overlay, so a close goes out only for an
        /// open overlay.
        /// </summary>
        public static void CloseWitting()
        {
            if (U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Waitting))
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Waitting);
            }
        }
    }
}
