/*
 * Declares activation error codes and, in BRIREREL.Activation, the activation status values.
 */
using COMMON;
using Base.AppService;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using BRIRERELProtocol;
using Newtonsoft.Json;
using BRIREREL.Activation;
namespace BRIREREL
{
	public enum RMActivationErrorCode
	{
		/// <summary>
		/// None is 0, so a default-initialized code reads as no error; Unknown comes last, at 14.
		/// </summary>
		None,
		ServerActivateFailed,
		ServerNotReachable,
		ServerRequestParamError,
		ServerResponseDataError,
		ServerUnknownError,
		ServerActivating,
		RobotActivateFailed,
		RobotActivateDataError,
		RobotChanged,
		RobotActivating,
		RobotActivateTimeout,
		ActivationResultNotExist,
		ActivationRequestNotExist,
		Unknown
	}
}
namespace BRIREREL.Activation
{
	/// <summary>
	/// Lives in BRIREREL.Activation, apart from the error codes above.
	/// </summary>
	public enum RMActivationStatus
	{
		/// <summary>
		/// The first member is 0, so an unset status defaults to RequestBackgroundActivate.
		/// </summary>
		RequestBackgroundActivate,
		RequestForegroundActivate,
		RobotActivateSucceeded,
		RobotActivateFailed,
		ActivationDataInvalid,
		ActivateTargetChanged
	}
}
