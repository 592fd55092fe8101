/*
 * Identifies modules: screens and tools numbered 0 to 33, and play modes from 100.
 */
namespace COMMON
{
	public enum ModuleType
	{
		MT_Logo,
		MT_Menu,
		MT_Loading,
		MT_InfoShow,
		MT_Setting,
		MT_Waitting,
		MT_RMConnection,
		MT_LoginAndRegister,
		MT_Account,
		MT_Drama,
		MT_MessageCenter,
		MT_Toast,
		MT_MediaLibrary,
		MT_DeviceActivation,
		MT_FirmwareUpgrade,
		MT_FPVTool,
		MT_GamePadStatus,
		MT_MotorAddress,
		MT_FeedBack,
		MT_ArmorAddress,
		MT_Guidance,
		MT_GimbalChassisCalibrate,
		MT_Bulletin,
		MT_Tutorial,
		MT_Support,
		MT_Questionnaire,
		MT_ServoAddress,
		MT_TOFAddress,
		MT_SensorAdapterAddress,
		MT_RoboticArmInstall,
		MT_GripperInstall,
		MT_RoboticArmUnInstall,
		MT_RoboticArmCalibrate,
		MT_WebPage,
		/// <summary>
		/// Fixed at 100, so MT_Battle is 101 and MT_LAB is 102, kept apart from the screen numbers
		/// before them.
		/// </summary>
		MT_SinglePlayer = 100,
		MT_Battle,
		MT_LAB
	}
}
