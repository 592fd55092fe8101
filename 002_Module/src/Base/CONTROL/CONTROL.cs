/*
 * Declares link, connection and camera modes and skill kinds, plus the IVirtualRobot contract:
 * health and ammunition with their limits, role, team and LED data, and movement, gimbal, firing,
 * hit, LED and battle commands, along with a listener.
 */
using BRIREREL;
using UnityEngine;
namespace Base.CONTROL
{
	public enum LinkMode
	{
		AP,
		SDR,
		Station,
		/// <summary>
		/// AP, SDR and Station are 0 to 2; None is set to 4, which leaves 3 unnamed.
		/// </summary>
		None = 4
	}
	public enum ConnectMode
	{
		None,
		Real,
		UnReal
	}
	public enum CameraMode
	{
		FPV,
		TPV,
		Fix,
		None
	}
	/// <summary>
	/// COMMON declares another SkillType with different members, so a file that imports both
	/// namespaces must qualify the name.
	/// </summary>
	public enum SkillType
	{
		MagneticStorm = 1,
		ReverseOperation,
		BulletInvalid,
		SkillDazzled
	}
}
namespace Base.CONTROL
{
	public interface IVirtualRobot
	{
		bool IsControlSelf
		{
			get;
			set;
		}
		float HP
		{
			get;
			set;
		}
		float MaxHP
		{
			get;
			set;
		}
		ushort Bullets
		{
			get;
			set;
		}
		ushort MaxBullets
		{
			get;
			set;
		}
		int RoleID
		{
			get;
			set;
		}
		int TeamNum
		{
			get;
			set;
		}
		/// <summary>
		/// TeamID and LEDColor are read-only here, while TeamNum can be set.
		/// </summary>
		int TeamID
		{
			get;
		}
		Color LEDColor
		{
			get;
		}
		/// <summary>
		/// UnderpanMode is the global enum declared with the gimbal attitude struct.
		/// </summary>
		void Move(float throttle, float roll, float pitch, float yaw, UnderpanMode underpanMode);
		void StopGimbal();
		void ResetGimbal();
		void StopUnderpan();
		void SendInfraredRay(int abilities, int device);
		void InfraredRayTrigger(int abilities, int device);
		void SendBuffActive(int senderID, int abilities);
		void SendCameraDigitalZoom(long zoom, bool isSmooth);
		void Fire(int value);
		void ArmorBeHited(int ID, int value, int attackID);
		void SendRobotColor(Color color);
		void SendLEDColor(BRIRERELArmorLED deviceID, ushort time, Color color);
		void SendLEDClose(BRIRERELArmorLED deviceID);
		void SendLEDReset();
		void BattleBegin(int teamCount, int playerID);
		RobotListener Listener
		{
			get;
		}
	}
}
