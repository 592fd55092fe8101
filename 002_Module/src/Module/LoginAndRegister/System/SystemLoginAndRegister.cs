/*
 * Shows and hides the login and register module through events: start sets loading tip info for it
 * and then sends the open event, stop sends the close event, and update does nothing.
 */
using COMMON;
using LOGIC;

namespace Module.LoginAndRegister.System
{
    public class SystemLoginAndRegister : ISystem
    {
        /// <summary>
        /// 开启系统
        /// </summary>
        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_LoginAndRegister);

            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_LoginAndRegister);
        }

        /// <summary>
        /// 关闭系统
        /// </summary>
        public void stop()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_LoginAndRegister);
        }

        /// <summary>
        /// 更新系统
        /// </summary>
        public void update()
        {
        }
    }
}
