/*
 * Declares skill project kinds, lab server environments, controller types and configuration types.
 */
using BRIREREL;
using UnityEngine;
using UnityEngine.EventSystems;
namespace COMMON
{
	public enum BrirerelScratchProjectSkillType
	{
		/// <summary>
		/// Normal is -1, FpvSkill is 0 and ApmSkill is 10, so a zero value means FpvSkill, not
		/// Normal.
		/// </summary>
		Normal = -1,
		FpvSkill,
		ApmSkill = 10
	}
	public enum LabEnvironment
	{
		ReleaseEnvironment,
		TestEnvironment,
		ExperienceEnvironment,
		DevelopmentEnvironment,
		DevelopmentEnvironment_Kimmy,
		DevelopmentEnvironment_Chester,
		DevelopmentEnvironment_Gerry,
		DevelopmentEnvironment_Custom
	}
	public enum ControllerType
	{
		CT_Touchscreen,
		CT_BluetoothJoystick,
		CT_MouseKeyboard,
		CT_GamepPad
	}
	public enum ConfigurationType
	{
		/// <summary>
		/// Starts at 1, so MultiPlayer is 2 and LAB is 3; zero has no name.
		/// </summary>
		SinglePlayer = 1,
		MultiPlayer,
		LAB
	}
}
