/*
 * Declares a packed gimbal attitude struct and enums for number formats, robot states, control
 * modes and chassis modes.
 */
using System.Runtime.InteropServices;
using UnityEngine;
/// <summary>
/// Sequential layout with Pack = 1 puts the three floats back to back: 12 bytes, in the order
/// Pitch, Yaw, YawOpposite.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct GimbalAttitude
{
	public float Pitch;
	public float Yaw;
	public float YawOpposite;
}
public enum NumType
{
	FLOAT,
	INT,
	PERCENT
}
public enum RobotState
{
	Dead,
	Revive,
	ReviveWithWudi,
	BadInjured
}
public enum ControlMode
{
	FPV,
	SDK
}
public enum UnderpanMode
{
	/// <summary>
	/// YawFollow is 0 and so the default; UnderpanModeNone comes last, at 5.
	/// </summary>
	UnderpanModeYawFollow,
	UnderpanModeTank,
	UnderpanModeFPV,
	UnderpanModeAngularVelocity,
	UnderpanModeWayPoint,
	UnderpanModeNone
}
