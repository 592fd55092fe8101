/*
 * Declares SMS verification purposes and the numbered error codes for login and registration.
 */
using COMMON;
using BRIREREL;
using UnityEngine;
namespace Base.AppService
{
	/// <summary>
	/// Starts at 1, so Register is 2 and ResetPass is 3; a zero value has no name.
	/// </summary>
	public enum UserCenterSMSType
	{
		UserCenterSMSType_Bind = 1,
		UserCenterSMSType_Register,
		UserCenterSMSType_ResetPass
	}
	/// <summary>
	/// The values are not in order, yet no two members share one. Casting an integer that matches
	/// no listed value gives an unnamed enum value, not an error.
	/// </summary>
	public enum LoginAndRegisterErrorCode
	{
		/// <summary>
		/// A member without a value continues from the one before it: ServerError2 is 101,
		/// ServerError4 is 201, and ServerError6 to 8 are 302 to 304.
		/// </summary>
		ucLoginErrCode_ServerError1 = 100,
		ucLoginErrCode_ServerError2,
		ucLoginErrCode_ServerError3 = 200,
		ucLoginErrCode_ServerError4,
		ucLoginErrCode_ServerError5 = 301,
		ucLoginErrCode_ServerError6,
		ucLoginErrCode_ServerError7,
		ucLoginErrCode_ServerError8,
		ucLoginErrCode_ServerError9 = 315,
		ucLoginErrCode_ServerError10 = 506,
		ucLoginErrCode_WrongAccountOrPassword = 305,
		ucLoginErrCode_ExistedEmail1 = 306,
		ucLoginErrCode_ExistedEmail2 = 509,
		ucLoginErrCode_ExistedAccount1 = 307,
		ucLoginErrCode_ExistedAccount2 = 501,
		ucSkypixel_ProfileNeedLogin = 2,
		ucLoginErrCode_EmailAlreadyActivated = 312,
		ucLoginErrCode_EmailNotActivated = 313,
		ucLoginErrCode_EmailLinkExpired = 316,
		ucLoginErrCode_InvalidEmail = 400,
		ucLoginErrCode_NotLoggedIn = 503,
		ucLoginErrCode_TokenExpired = 504,
		ucLoginErrCode_TokenExpired2 = 505,
		ucLoginErrCode_SMSTimeInterval = 507,
		/// <summary>
		/// Follows 507, so it is 508.
		/// </summary>
		ucLoginErrCode_SMSDailyLimit,
		ucLoginErrCode_ExistedPhone = 510,
		ucLoginErrCode_InvalidPhone = 512,
		/// <summary>
		/// Follows 512, so it is 513.
		/// </summary>
		ucLoginErrCode_InvalidSMS,
		ucLoginErrCode_SendEmailFailed = 511,
		ucLoginErrCode_IllegalOperation1 = 514,
		/// <summary>
		/// These five continue from 514, running 515 to 519 and ending with EmailHadBindToPhone.
		/// </summary>
		ucLoginErrCode_IllegalOperation2,
		ucLoginErrCode_IllegalOperation3,
		ucLoginErrCode_IllegalOperation4,
		ucLoginErrCode_PhoneHadBindToEmail,
		ucLoginErrCode_EmailHadBindToPhone,
		ucLoginErrCode_FunctionNotOpen = 520,
		ucLoginErrCode_NeedVerification = 526,
		ucLoginErrCode_WrongVerifyCode = 524,
		ucLoginErrCode_WeakPassword = 522,
		ucLoginErrCode_AccountNotExist = 502,
		ucLoginErrCode_AccountNotExist2 = 308,
		ucLoginErrCode_AccountNotExist3 = 311,
		ucLoginErrCode_AccountNotExist4 = 314,
		ucLoginErrCode_AutoFreezedAccount = 521,
		ucLoginErrCode_ManualFreezedAccount = 523,
		ucLoginErrCode_ConfirmedPasswordWrong = 525,
		ucLoginErrCode_EmailDailyLimit = 527
	}
}
