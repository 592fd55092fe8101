using COMMON;
using LOGIC;

namespace Module.Drama.System
{
    /// <summary>
    /// The academy module (MT_Drama), entered from the menu's academy button: shows its screen for as
    /// long as the module state lasts.
    /// </summary>
    public class SystemDrama : ISystem
    {
        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_Drama);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Drama);
        }

        public void update()
        {
        }

        public void stop()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Drama);
        }
    }
}
