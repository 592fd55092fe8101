/*
 * The control chosen in Awake serves every calibration request. The waiting indicator stays up
 * from the click until the robot's reply. A successful reply and a confirmed back press both end
 * in the same close event.
 */
using Base.CONTROL;
using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.RoboticArmCalibrate.View
{
    /// <summary>
    /// Arm calibration (MT_RoboticArmCalibrate): "ButtonCalibrate" asks the robot to calibrate the arm and
    /// tells the result, closing on success; "ButtonBack" leaves after a confirmation.
    /// </summary>
    public class ViewRoboticArmCalibrate : UIView
    {
        private IControl mControl;

        private void Awake()
        {
            // The simulator flag picks the simulated or the real control, as the robot link's
            // system also does.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            transform.Find("ButtonCalibrate").GetComponent<Button>().onClick.AddListener(OnCalibrateButtonClick);
            transform.Find("ButtonBack").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
        }

        private void OnCalibrateButtonClick()
        {
            COMMON.Waitting.Value = true;
            mControl.SendRoboticArmCalibrate((res) =>
            {
                // Cleared at the top of the reply, whatever its result, before any prompt is
                // shown.
                COMMON.Waitting.Value = false;
                if (res)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_arm_sucess"), Quit);
                }
                else
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_arm_fail"));
                }
            });
        }

        private void OnBackButtonClick()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_quit_desc"), Quit);
        }

        private void Quit()
        {
            // The view closes through the UI close event for its module type rather than by
            // deactivating itself.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RoboticArmCalibrate);
        }
    }
}
