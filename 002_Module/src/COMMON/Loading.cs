using Base.TOOL;
using UI;

namespace COMMON
{
    /// <summary>
    /// Drives the loading screen (MT_Loading, Module.Loading.View.ViewLoading): it closes itself
    /// a moment after the progress reaches 1.
    /// </summary>
    public static class Loading
    {
        /// <summary>
        /// True opens a new loading screen, in place of one still showing; false closes it.
        /// </summary>
        public static bool Enable
        {
            get { return U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Loading); }
            set
            {
                // Instance makes the view root when none is listening yet.
                if (U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Loading))
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Loading);
                }
                if (value)
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Loading);
                }
            }
        }

        /// <summary>
        /// Progress from 0 to 1.
        /// </summary>
        public static void SetValue(float value)
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Loading, value);
        }

        /// <summary>
        /// Shows a tip about the module being loaded (a negative progress asks for it).
        /// </summary>
        public static void SetTipInfo(ModuleType type)
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Loading, -1f, type);
        }
    }
}
