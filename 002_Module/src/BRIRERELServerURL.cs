/*
 * Names server endpoints by key, one member per service address, with no URL text held here;
 * education variants sit next to their base entries with an _EDU suffix.
 */
using COMMON;
using UnityEngine;
using UnityEngine.Networking;
public enum BRIRERELServerURL
{
	/// <summary>
	/// No member has an explicit value, so they run from 0 to 49 in declaration order, and
	/// inserting or reordering one changes the number of every later member.
	/// </summary>
	RobotActivation,
	GamePadActivation,
	ActivationTermOfUse,
	CountryCode,
	FirmwareAddress,
	UserCenterLogin,
	UserCenterLoginByPhone,
	UserCenterLoginByEmail,
	UserCenterLogout,
	UserCenterRegisterByPhone,
	UserCenterRegisterByEmail,
	UserCenterResetPasswordByPhone,
	UserCenterResetPasswordByEmail,
	UserCenterCheckWeakPassword,
	UserCenterGetVerifyCode,
	UserCenterSendVerifyCode,
	UserCenterSendRandomCode,
	UserCenterValidateToken,
	UserCenterGetUserInfo,
	UserCenterUpdateUserInfo,
	UserCenterTermOfUse,
	UserCenterPrivacyPolicy,
	CloudeControl,
	RoboAcademyVideoCourses,
	RoboAcademyVideoCourses_EDU,
	RoboAcademyBlockGuide,
	RoboAcademyBlockGuide_EDU,
	RoboAcademyDeveloperGuide,
	RoboAcademyDeveloperGuide_EDU,
	RoboAcademyPythonAPIDoc,
	AfterSaleProductSupport,
	AfterSaleProductSupport_EDU,
	AfterSaleFixSupport,
	AfterSaleFixSupport_EDU,
	AfterSaleInstruction,
	AfterSaleInstruction_EDU,
	AfterSaleMarkerDownload,
	AfterSaleMarkerDownload_EDU,
	AfterSaleOnlineService,
	AfterSaleOnlineService_EDU,
	AfterSaleTeachingVideos,
	AfterSaleTeachingVideos_EDU,
	AfterSaleForum,
	AfterSaleForum_EDU,
	Questionnaire,
	BRIRERELServiceUserUpdateScore,
	BRIRERELServiceUserGetScore,
	BRIRERELServiceUserGetRank,
	BRIRERELServiceUserGetTopRank,
	BRIRERELServiceUserDeleteScore
}
