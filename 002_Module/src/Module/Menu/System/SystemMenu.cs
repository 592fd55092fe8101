/*
 * Runs the main menu's system side. On start it opens the menu view, pushes the app version to the
 * UI, reports the home page to the controller and turns off the RC function. It then asks whether
 * the device has an upgrade file and converts the reply into a firmware version string for the
 * menu view. The finish handler is registered in start and removed in stop, so replies that arrive
 * outside that window are ignored.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using Newtonsoft.Json;
using Module.Menu;
using Module.FirmwareUpgrade;

namespace Module.Menu.System
{
    public class SystemMenu : ISystem
    {
        private IControl mController;

        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_Menu);//加载tip
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Menu);
            // Caps the menu at 30 frames per second for as long as no other code changes it.
            UnityEngine.Application.targetFrameRate = 30;
            string versionText = UnityEngine.Application.version;
            EventMachine.SendEvent(MenuEventID.Event_UpdateVersion, versionText);//更新app版本在界面文本上
            ConnectMode mode = GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real;
            // The simulator flag decides whether a real or a simulated controller is used. The
            // same choice is made again in OnGetDeviceCfgEvent.
            mController = ControllerFactory.GetControl(mode);
            mController.SendCurrState(BRIRERELAppPage.APP_PAGE_HOME, default(BRIRERELAppScene));//发送当前状态到底层
            BRIRERELFunctionEnableParamValue value = new BRIRERELFunctionEnableParamValue();
            value.SetFunctionEnable(BRIRERELRmEnableFunctionType.BRIREREL_RM_ENABLE_FUNCTION_TYPE_RC, false);
            mController.SendRobomasterSystemFunctionEnable(value);

            // The handler is registered before the request is sent, so a reply that is delivered
            // while SendEvent is still running is not missed.
            EventMachine.Register(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
            //获取有没有升级文件
            EventMachine.SendEvent(FUEventID.Event_GetDeviceCfg);

            EventMachine.SendEvent(CommonEventID.Event_TryShowQuestionnairePanel);
            
        }

        public void update()
        {
        }

        public void stop()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Menu);
            EventMachine.Unregister(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
        }

        private void OnGetDeviceCfgEvent(params object[] args)
        {
            // args[0] is the check result. Only on success is args[1] read, as the version string.
            CheckingState hasFile = (CheckingState)args[0];
            string firmVerName = "";
            if (hasFile != CheckingState.CheckSuccece)
            {
                // A failed check while connected yields "00.00.00". ViewMenu hides its
                // upgrade-state indicator for exactly that string, and for "N/A" it leaves the
                // indicator visible.
                if (ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).IsConnect())
                {
                    firmVerName = "00.00.00";
                }
                else
                {
                    firmVerName = "N/A";
                }
            }
            else
            {
                firmVerName = (string)args[1];
                // Only a successful check persists the version under the firmware key. The
                // fallback strings are never stored.
                BRIRERELPlayerPrefs.SetString(Common.FirmwareVersionKey, firmVerName);
            }

            EventMachine.SendEvent(MenuEventID.Event_UpdateFirmVersion, firmVerName);
            
        }
    }
}
