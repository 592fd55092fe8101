/*
 * Holds every common event id in one enum, split into blocks with fixed starting values: general
 * events from 0, logic events from 1000, UI events from 2000, and effect and other events from
 * 3000.
 */
using Base.CONTROL;
using BRIREREL;
using BRIRERELProtocol;
using UnityEngine;
namespace COMMON
{
	public enum CommonEventID
	{
		/// <summary>
		/// Event_Common is 0, and the implicit values count up to Event_LoadWebPage at 59. Because
		/// C# accepts duplicate enum values without complaint, growing this block past 999 would
		/// quietly collide with Event_Logic.
		/// </summary>
		Event_Common,
		Event_Robot,
		Event_GetRobotVideo,
		Event_SetRobotCameraMode,
		Event_RobotBeHited,
		Event_RobotFire,
		Event_RobotIsConnect,
		Event_GamePadIsConnect,
		Event_GetRobotIsConnect,
		Event_SignalQuality,
		Event_RobotCameraDigitalZoom,
		Event_RobotInfraredRay,
		Event_RobotTrackingAutoLock,
		Event_RobotDigitalZoomFator,
		Event_RobotInfraredRayHited,
		Event_RobotInterference,
		Event_RobotCustomSkill,
		Event_RobotTrackingRect,
		Event_RobotLaserPosition,
		Event_RobotTakePhoto,
		Event_RobotVoice,
		Event_RobotRecordVideo,
		Event_RecordVideoTimeUpdate,
		Event_FetchThumbnailSuceed,
		Event_RobotClawConnect,
		Event_RobotArmConnect,
		Event_RobotGimbalConnect,
		Event_RobotWaterGunConnect,
		Event_RobotDeviceCfg,
		Event_RobotInfraredRaySkillCD,
		Event_RobotOverheatCoolDown,
		Event_RobotHPChange,
		Event_RobotCatchMarker,
		Event_RobotSDCardExist,
		Event_RobotSDCardHasError,
		Event_RobotSDCardAvailablePhotoCount,
		Event_RobotSDCardAvailableRecordingTimeInSeconds,
		Event_RobotLockControl,
		Event_RobotEnterFPV,
		Event_RobotLockHP,
		Event_RobotLockGun,
		Event_GamePadMouseLeftButton,
		Event_GamePadMouseRightButton,
		Event_GamePadC1,
		Event_GamePadC2,
		Event_GamePadFire,
		Event_GamePadFn,
		Event_MessageCenterBlackList,
		Event_ResetTutorial,
		Event_PrivicayRequest,
		Event_CheckHasQuestionnaire,
		Event_TryShowQuestionnairePanel,
		Event_CheckFunctionVersionIsVaild,
		Event_PlayRecordAudio,
		Event_StartRecordAudio,
		Event_StopRecordAudio,
		Event_RecordAudio_OpenMsgPanel,
		Event_RoboticArmControlPanel,
		Event_RoboticArmControlMode,
		Event_LoadWebPage,
		/// <summary>
		/// Event_Logic is 1000, and the logic members that follow run 1001 to 1014.
		/// </summary>
		Event_Logic = 1000,
		Event_Logic_LoginSucess,
		Event_Logic_Logout,
		Event_Logic_TokenInvalid,
		Event_Logic_Guidance,
		Event_Logic_EnterGuidance,
		Event_Logic_FirmwareUpgrade,
		Event_Logic_VersionComparison,
		Event_Logic_VersionComparisonInfoShow,
		Event_Logic_EnterFirmwareUpgrade,
		Event_Logic_EnterMenu,
		Event_Logic_EnterModule,
		Event_Logic_WebViewHide,
		Event_Logic_StateEnter,
		Event_Logic_ProductTypeChange,
		/// <summary>
		/// Event_UI is 2000, and the UI members that follow run 2001 to 2013.
		/// </summary>
		Event_UI = 2000,
		Event_UIView_Open,
		Event_UIView_Close,
		Event_UIView_Loading,
		Event_UIView_InfoShow,
		Event_UIView_Toast,
		Event_UIView_Watting,
		Event_UIView_Drawrect,
		Event_UIView_Pointrect,
		Event_UIFPVTools_Type,
		Event_UIView_MarkerDebugrect,
		Event_UIView_DrawMarkerRect,
		Event_UIView_DrawRectFinish,
		Event_UIView_DeviceRequestUpgrade,
		/// <summary>
		/// Event_Effect is 3000. Every member after it, including the background, guidance,
		/// exception and analytic events, continues from 3001 to 3012 inside this block.
		/// </summary>
		Event_Effect = 3000,
		Event_Effect_FPVFnuzzy,
		EventID_InBackground,
		EventID_WifiSSIDChange,
		Event_ModuleTutorial,
		Event_Guidance,
		Event_ReticleTypeChange,
		Event_GuidanceStep,
		Event_NeedDeviceAction,
		Event_Exception,
		Event_Analytic,
		Event_AnalyticEventWithDict,
		Event_AnalyticEventBeginOrEnd
	}
}
