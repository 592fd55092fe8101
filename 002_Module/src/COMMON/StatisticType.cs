/*
 * Statistic kinds for guidance steps, play modes, guides and resets, numbered 0 to 23 in order.
 */
using BRIREREL;
using BRIREREL.Activation;
using ValnoRex;
using UnityEngine;
using UnityEngine.Networking;
namespace COMMON
{
	public enum StatisticType
	{
		/// <summary>
		/// No member has an explicit value, so adding one anywhere but the end renumbers every
		/// member after it.
		/// </summary>
		GuidanceStep,
		EnterSinglePlayer,
		SinglePlayerNotConnected,
		SinglePlayerConnected,
		SingleMoveAndControl,
		SingleShootInfrared,
		SingleShootWaterGun,
		SingleTracking,
		SingleCustomSkill,
		SingleRoboticArmControl,
		SingleChallengeShootGuide,
		SingleChallengeRaceGuide,
		BattleRaceGuide,
		BattleArenaGuide,
		BattleTeamGuide,
		GamePadConnect,
		EnterBattle,
		EnterLab,
		EnterMenuPatch,
		PrivacyRequest,
		ResetNoviceGuide,
		ResetNoviceProgram,
		AudioRecordLongPressGuide,
		AudioRecordClickGuide
	}
}
