/*
 * Tracks a race-mode player's checkpoints, laps and random-skill pickups from marker detections,
 * and keeps that state in step across the network with UNET SyncVars and Commands. On the local
 * player, PlayerStart pushes lap, checkpoint and color settings from the local judge data through
 * the CallCmd methods and registers three event handlers. OnStartAnimEnd then opens the gate that
 * lets OnCatchMarker act. Each accepted marker is sent to the server as a Command and also written
 * locally at once, so later checks in the same call see the new value. OnSerialize and
 * OnDeserialize carry changed fields to other clients, where the SyncVar hooks apply them and
 * raise UI events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using MathEx;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System {
	/// <summary>
	/// Extends BattlePlayer with race rules. Race state lives in the synced fields below and is
	/// written only through the Networkm properties, so dirty bits and hooks stay consistent.
	/// </summary>
	public class BattlePlayerRace : BattlePlayer {
#region Fields
		/// <summary>
		/// Seconds a used random skill stays on cooldown. LoadBattleParamFromCache replaces this
		/// default from configuration.
		/// </summary>
		float RandomSkill_CD = 3f;
		AudioClip getAudioClip;
		AudioClip lastCheckPointAudioClip;
		/// <summary>
		/// Each hook runs on clients when OnDeserialize applies a changed value. The defaults give
		/// 3 laps, a start on lap 1 and 5 checkpoints per lap until PlayerStart sends the
		/// configured values.
		/// </summary>
		[SyncVar(hook = "SetLapNum")]
		int mLapNum = 3;
		[SyncVar(hook = "SetCurrentLap")]
		int mCurrentLap = 1;
		[SyncVar(hook = "SetCheckPointNum")]
		int mCheckPointNum = 5;
		[SyncVar(hook = "SetCurrentCheckPointID")]
		int mCurrentCheckPointID;
		/// <summary>
		/// The IsRaceOver getter does not read this field; it derives the state from the lap
		/// counters.
		/// </summary>
		[SyncVar(hook = "SetIsRaceOVer")]
		bool mIsRaceOVer;
		[SyncVar(hook = "SetCurrentCheckPointIDChange")]
		bool mCurrentCheckPointIDChange;
		/// <summary>
		/// -1 marks a value that has not been set. For mRandomSkillID, -1 means no skill is held,
		/// which OnSendRandomSkill checks before firing.
		/// </summary>
		[SyncVar(hook = "SetFinalRank")]
		int mFinalRank = -1;
		[SyncVar(hook = "SetRaceTime")]
		long mRaceTime = -1;
		[SyncVar(hook = "SetCurrentCheckPointTime")]
		long mCurrentCheckPointTime = -1;
		[SyncVar(hook = "SetColorID")]
		int mColorID = -1;
		[SyncVar(hook = "SetRandomSkillID")]
		int mRandomSkillID = -1;
		/// <summary>
		/// Stays false until OnStartAnimEnd, so markers seen during the start animation are
		/// ignored.
		/// </summary>
		bool isStart = false;
		/// <summary>
		/// Debounce for checkpoint hits. It is cleared on an accepted hit and restored by a
		/// real-time clock after TimeInterval seconds, so one marker seen across several frames
		/// counts once.
		/// </summary>
		bool IntervalFlag = true;
		/// <summary>
		/// Subtracted from each marker ID to get its checkpoint number, e.g. marker 13 becomes
		/// checkpoint 3.
		/// </summary>
		static int Zero_CheckPoint_ID = 10;
		static float TimeInterval = 0.8f;
		/// <summary>
		/// Pool of skill IDs a pickup chooses from, filled by LoadBattleParamFromCache. An empty
		/// pool disables pickups.
		/// </summary>
		List<int> RandomSkill_Skill_IDs = new List<int> ();
		/// <summary>
		/// Compared after the offset is removed, so it matches a raw marker ID of 47.
		/// </summary>
		static int RandomSkill_CheckPoint_ID = 37;
		/// <summary>
		/// False from a skill pickup until IRandomSkillCD finishes, which blocks new pickups and
		/// lets OnSendRandomSkill fire the held skill.
		/// </summary>
		bool RandomSkillIntervalFlag = true;

		/// <summary>
		/// The latest batch of detected markers, replaced on each OnCatchMarker call.
		/// </summary>
		List<BRIRERELVisionRect> rects;
		/// <summary>
		/// Reused buffer, cleared at the start of every OnCatchMarker call, collecting checkpoint
		/// markers seen out of order.
		/// </summary>
		List<BRIRERELVisionRect> WrongRects = new List<BRIRERELVisionRect> ();
		/// <summary>
		/// Config switches; only a value of exactly 1 puts the matching skill into the pickup pool.
		/// </summary>
		int VertigoEnable = 1;
		int BlindnessEnable = 1;
		int SpeedUpEnable = 1;
		int InvincibleEnable = 1;
#endregion

		/// <summary>
		/// Keys that identify each command on the wire. CreateCommandWriter writes the key and the
		/// static constructor maps it to its invoker, so sender and receiver must agree on each
		/// value.
		/// </summary>
		static int kCmdCmdSetCheckPointNum = 1357350758;
		static int kCmdCmdSetCurrentCheckPointID = -2085061372;
		static int kCmdCmdSetLapNum = 1917205123;
		static int kCmdCmdSetCurrentLap = 1001133050;
		static int kCmdCmdSetCurrentCheckPointTime = 2006115478;
		static int kCmdCmdSetColorID = 304311334;
		static int kCmdCmdSetRandomSkillID = -1802340527;
		static int kCmdCmdSetCurrentCheckPointIDChange = -1870943788;

		/// <summary>
		/// Runs once per type and binds each command key to its static invoker, so the server can
		/// route incoming command messages to the right Cmd method.
		/// </summary>
		static BattlePlayerRace () {
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetCheckPointNum, InvokeCmdCmdSetCheckPointNum);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetCurrentCheckPointID, InvokeCmdCmdSetCurrentCheckPointID);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetLapNum, InvokeCmdCmdSetLapNum);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetCurrentLap, InvokeCmdCmdSetCurrentLap);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetCurrentCheckPointTime, InvokeCmdCmdSetCurrentCheckPointTime);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetColorID, InvokeCmdCmdSetColorID);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetRandomSkillID, InvokeCmdCmdSetRandomSkillID);
			RegisterCommandDelegate (typeof (BattlePlayerRace), kCmdCmdSetCurrentCheckPointIDChange, InvokeCmdCmdSetCurrentCheckPointIDChange);
			NetworkCRC.RegisterBehaviour ("BattlePlayerRace", 0);
		}

		/// <summary>
		/// Non-local copies only run the base start. The local player sends its setup to the
		/// server, locks the gun and subscribes to marker, start-animation and skill-send events.
		/// </summary>
		public override void PlayerStart () {
			base.PlayerStart ();

			if (!mIsLocal)
				return;

			// LocalJudgeData must hold CheckPointNum, LAPNum and ColorID entries. Each one is sent
			// through a Command, so other clients learn it by sync.
			var mJudgeData = DataPool.FindChild ("BattleData", "LocalJudgeData");
			CallCmdSetCheckPointNum (mJudgeData.FindChild ("CheckPointNum").GetValue<int> ());
			CallCmdSetLapNum (mJudgeData.FindChild ("LAPNum").GetValue<int> ());
			CallCmdSetColorID (mJudgeData.FindChild ("ColorID").GetValue<int> ());
			mController.GunLock = true;

			EventMachine.Register (CommonEventID.Event_RobotCatchMarker, OnCatchMarker);
			EventMachine.Register (BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);
			EventMachine.Register (BattleEventID.EventID_SendRandomSkill, OnSendRandomSkill);

			// Either clip may come back null; every play site checks for null first.
			getAudioClip = Resources.Load<AudioClip> ("Audios/sfx_battle_get_marker");
			lastCheckPointAudioClip = Resources.Load<AudioClip> ("Audios/sfx_battle_lastcheckpoint");
			LoadBattleParamFromCache();
		}

		/// <summary>
		/// Reads the skill cooldown and the four skill switches from battleParam, then adds one
		/// skill ID to the pool for each switch equal to 1. The pool order does not affect the
		/// odds, because selection is uniform.
		/// </summary>
		void LoadBattleParamFromCache() {
			RandomSkill_CD = ConfigurationManager.GetValue<float> ("BattleParamConfigurationData", "battleParam", "RadomSkillCd");
			VertigoEnable = ConfigurationManager.GetValue<int> ("BattleParamConfigurationData", "battleParam", "VertigoEnable");
			BlindnessEnable = ConfigurationManager.GetValue<int> ("BattleParamConfigurationData", "battleParam", "BlindnessEnable");
			SpeedUpEnable = ConfigurationManager.GetValue<int> ("BattleParamConfigurationData", "battleParam", "SpeedUpEnable");
			InvincibleEnable = ConfigurationManager.GetValue<int> ("BattleParamConfigurationData", "battleParam", "InvincibleEnable");

			if (VertigoEnable == 1)
				RandomSkill_Skill_IDs.Add(1102);
			if (BlindnessEnable == 1)
				RandomSkill_Skill_IDs.Add(1101);
			if (SpeedUpEnable == 1)
				RandomSkill_Skill_IDs.Add(1104);
			if (InvincibleEnable == 1)
				RandomSkill_Skill_IDs.Add(1103);
		}

		/// <summary>
		/// Unregisters the same three handlers PlayerStart registered. Both methods skip non-local
		/// players, so the pairs stay matched.
		/// </summary>
		public override void PlayerStop () {
			base.PlayerStop ();

			if (!mIsLocal)
				return;
			EventMachine.Unregister (CommonEventID.Event_RobotCatchMarker, OnCatchMarker);
			EventMachine.Unregister (BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);
			EventMachine.Unregister (BattleEventID.EventID_SendRandomSkill, OnSendRandomSkill);
		}

		#region implemented abstract members of BattlePlayer
		/// <summary>
		/// Ends the battle with result 0 only if the lap count has not reached the finish. A
		/// finished race has already sent result 1 from OnCatchMarker.
		/// </summary>
		protected override void OnBattleEnd (params object[] args) {
			if (!IsRaceOver)
			 	mController.SendBattleEnd (0);
		}
		#endregion

		#region public interface
		/// <summary>
		/// Doubles as the SyncVar hook. Besides storing the value, on the local player it tells the
		/// UI how many laps to draw.
		/// </summary>
		public void SetLapNum (int value) {
			NetworkmLapNum = value;
			if (mIsLocal)
				EventMachine.SendEvent (BattleRaceEventID.EventID_InitLapNumUI, LapNum);
		}
		public int LapNum {
			get {
				return mLapNum;
			}
		}
		public void SetCurrentLap (int value) {
			NetworkmCurrentLap = value;
		}
		public int CurrentLap {
			get {
				return mCurrentLap;
			}
		}
		public void SetCheckPointNum (int value) {
			NetworkmCheckPointNum = value;
			if (mIsLocal)
				EventMachine.SendEvent (BattleRaceEventID.EventID_InitCheckPointUI, CheckPointNum);
		}
		public int CheckPointNum {
			get {
				return mCheckPointNum;
			}
		}
		/// <summary>
		/// Also the hook for incoming checkpoint IDs. A value that differs from the stored one
		/// raises the change flag through a Command before the new ID is stored.
		/// </summary>
		public void SetCurrentCheckPointID (int value) {
			if (value != mCurrentCheckPointID) {
				CallCmdSetCurrentCheckPointIDChange (true);
			}
			NetworkmCurrentCheckPointID = value;
		}
		public int CurrentCheckPointID {
			get {
				return mCurrentCheckPointID;
			}
		}
		void SetIsRaceOVer (bool t) {
			NetworkmIsRaceOVer = t;
		}
		/// <summary>
		/// Derived from laps alone: with LapNum 3, the race is over once CurrentLap reaches 4, i.e.
		/// after the third lap is completed.
		/// </summary>
		public bool IsRaceOver {
			get {
				return CurrentLap >= LapNum + 1;
			}
			// Writes the synced flag, which the getter above never reads.
			set {
				NetworkmIsRaceOVer = value;
			}
		}

		void SetCurrentCheckPointIDChange (bool v) {
			NetworkmCurrentCheckPointIDChange = v;
		}
		public bool CurrentCheckPointIDChange {
			get {
				return mCurrentCheckPointIDChange;
			}
			set {
				NetworkmCurrentCheckPointIDChange = value;
			}
		}

		void SetFinalRank (int f) {
			NetworkmFinalRank = f;
			if (mIsLocal)
				EventMachine.SendEvent (BattleRaceEventID.EventID_ShowFinalRankUI, FinalRank);
		}
		public int FinalRank {
			get {
				return mFinalRank;
			}
			set {
				NetworkmFinalRank = value;
			}
		}

		void SetRaceTime (long t) {
			NetworkmRaceTime = t;
		}

		public long RaceTime {
			get {
				return mRaceTime;
			}
			set {
				NetworkmRaceTime = value;
			}
		}
		void SetCurrentCheckPointTime (long t) {
			NetworkmCurrentCheckPointTime = t;
		}
		public long CurrentCheckPointTime {
			get {
				return mCurrentCheckPointTime;
			}
			set {
				NetworkmCurrentCheckPointTime = value;
			}
		}
		void SetColorID (int value) {
			NetworkmColorID = value;
		}
		public int ColorID {
			get {
				return mColorID;
			}
			set {
				NetworkmColorID = value;
			}
		}
		void SetRandomSkillID (int value) {
			NetworkmRandomSkillID = value;
		}

		public int RandomSkillID {
			get {
				return mRandomSkillID;
			}
			set {
				NetworkmRandomSkillID = value;
			}
		}
#endregion

		#region network commands

		/// <summary>
		/// Commands run on the server. Writing through a Networkm property marks the field's dirty
		/// bit, so the next OnSerialize sends it out.
		/// </summary>
		[Command]
		void CmdSetCheckPointNum (int value) {
			NetworkmCheckPointNum = value;
		}
		[Command]
		void CmdSetCurrentCheckPointID (int value) {
			NetworkmCurrentCheckPointID = value;
		}
		[Command]
		void CmdSetLapNum (int value) {
			NetworkmLapNum = value;
		}
		[Command]
		void CmdSetCurrentLap (int value) {
			NetworkmCurrentLap = value;
		}
		[Command]
		void CmdSetCurrentCheckPointTime (long value) {
			NetworkmCurrentCheckPointTime = value;
		}
		/// <summary>
		/// On a host's local player this also pushes the robot color. ColorID must be a valid index
		/// into GlobeValue.CommonRobotColors.
		/// </summary>
		[Command]
		void CmdSetColorID (int value) {
			NetworkmColorID = value;
			if (mIsLocal)
				mController.SendRobotColor (GlobeValue.CommonRobotColors[ColorID]);
		}

		[Command]
		void CmdSetRandomSkillID (int value) {
			NetworkmRandomSkillID = value;
		}

		[Command]
		void CmdSetCurrentCheckPointIDChange (bool value) {
			NetworkmCurrentCheckPointIDChange = value;
		}
		#endregion

		#region events
		/// <summary>
		/// Marks the end of the start animation: enables stick input and markers in config, opens
		/// the isStart gate, and sends the multiplayer config table with a callback that ignores
		/// the result.
		/// </summary>
		private void OnStartAnimEnd (params object[] args) {
			ConfigurationManager.SetValue (1, "MultiPlayerConfigurationData", "JudgeConfiguration", "StickEnable", "value");
			EventMachine.SendEvent (BattleEventID.EventID_MarkerEnable, true, null);
			Debuger.Log ("log_ver1.0", "race----->marker enable true");

			isStart = true;
			mController.SendJudgeConfiguration (ConfigurationManager.GetConfigurationTable (ConfigurationType.MultiPlayer),
				(bool value) => {
					
				});
		}

		/// <summary>
		/// Handles one batch of detected markers for the local player, unless play has not started
		/// or the player is blinded. Each rect is sorted as the next checkpoint, an out-of-order
		/// checkpoint, or a skill pickup. Out-of-order ones are reported together after the loop.
		/// </summary>
		private void OnCatchMarker (params object[] args) {
			if (!isStart)
				return;
			if (!mIsLocal)
				return;

			if (isBlind)
				return;

			// args[0] must be a List of BRIRERELVisionRect, or the cast throws.
			rects = (List<BRIRERELVisionRect>) args[0];

			WrongRects.Clear ();
			// Next checkpoint, from 1 to CheckPointNum. With 5 checkpoints and CurrentCheckPointID
			// 7, the target is 7 % 5 + 1 = 3. CheckPointNum must not be zero here, or the modulo
			// throws.
			var targetCheckPointID = CurrentCheckPointID % CheckPointNum + 1;
			for (var i = 0; i < rects.Count; i++) {
				var rect = rects[i];
				// Info is overwritten with the marker ID minus the offset, so the checks below
				// compare checkpoint numbers rather than raw IDs.
				rect.Info = rect.GetID ();
				rect.Info = rect.Info - Zero_CheckPoint_ID;
				// A hit needs the right checkpoint, an open debounce and a race still in progress.
				if (rect.Info == targetCheckPointID && IntervalFlag && !IsRaceOver) {
					IntervalFlag = false;
					// A real-time clock reopens the debounce after 0.8 s.
					Singleton<ClockMachine>.Instance.CreateRealClock (TimeInterval, () => {
						IntervalFlag = true;
					});

					Debug.LogWarning ("Get marker:" + rect.Info);

					//如果到最后一个点，展示Lap UI;普通点播放普通音效
					if (targetCheckPointID == CheckPointNum) {
						// Reaching the last checkpoint completes a lap. E.g. going from lap 3 of 3
						// to 4 makes IsRaceOver true.
						var currentLap = mCurrentLap + 1;

						// The server is told through the Command, and the local copy is set
						// straight away so IsRaceOver below sees the new lap without waiting for
						// the server round trip.
						CallCmdSetCurrentLap (currentLap);
						NetworkmCurrentLap = currentLap;

						// The lap banner and last-checkpoint sound are skipped on the finishing
						// lap.
						if (!IsRaceOver) {
							EventMachine.SendEvent (BattleRaceEventID.EventID_ShowLapNumUI, CurrentLap, LapNum);

							if (lastCheckPointAudioClip != null)
								AudioSource.PlayClipAtPoint (lastCheckPointAudioClip, GameObject.Find ("UIViewRoot").transform.position);
						}
					} else {
						if (getAudioClip != null)
							AudioSource.PlayClipAtPoint (getAudioClip, GameObject.Find ("UIViewRoot").transform.position);
					}
					 
					// Stamps the checkpoint with the current RaceTime, both on the server and
					// locally.
					CallCmdSetCurrentCheckPointTime (RaceTime);
					NetworkmCurrentCheckPointTime = RaceTime;
					//展示检查UI
					EventMachine.SendEvent (BattleRaceEventID.EventID_GetChekcPointUI, rect,
					CurrentLap,
					LapNum,
					CheckPointNum);

					// The checkpoint ID keeps counting up across laps without wrapping; the modulo
					// above turns it back into a per-lap number. With 5 checkpoints, ID 5 makes
					// the next target 5 % 5 + 1 = 1.
					var currentCheckPointId = mCurrentCheckPointID + 1;
					CallCmdSetCurrentCheckPointID (currentCheckPointId);
					NetworkmCurrentCheckPointID = currentCheckPointId;
					// Finishing sends result 1, which also stops OnBattleEnd from sending 0 later.
					if (IsRaceOver) {
						mController.SendBattleEnd (1);
					}

				} else if (rect.Info >= 0 && rect.Info <= 9 && !IsRaceOver) { //如果没到终点，显示错误UI
					// Checkpoint numbers 0–9 that are not the target are collected as wrong
					// checkpoints while the race runs.
					WrongRects.Add (rect);
				}
				else if (rect.Info == RandomSkill_CheckPoint_ID && RandomSkillIntervalFlag && RandomSkill_Skill_IDs.Count > 0) {
					// Closing the flag holds the skill until it is fired and its cooldown ends.
					RandomSkillIntervalFlag = false;

					// The integer Range excludes its upper bound, so any index in the pool can be
					// chosen and none falls outside it.
					var skillIndex = UnityEngine.Random.Range (0, RandomSkill_Skill_IDs.Count);
					var skillId = RandomSkill_Skill_IDs[skillIndex];
					CallCmdSetRandomSkillID (skillId);
					NetworkmRandomSkillID = skillId;

					EventMachine.SendEvent (BattleEventID.EventID_GetRandomSkillUI, rect, skillId);
					if (getAudioClip != null)
						AudioSource.PlayClipAtPoint (getAudioClip, GameObject.Find ("UIViewRoot").transform.position);
					// Maps the skill to the public-screen message type by comparing it with the
					// skill IDs from SkillConfiguration. The message is then sent with this
					// player's ID.
					BattlePublicScreenInfoType battlePublicScreenInfoType = BattlePublicScreenInfoType.GetSkillA;
					if (skillId == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Vertigo")) {
						battlePublicScreenInfoType = BattlePublicScreenInfoType.GetSkillA;
					} else if (skillId == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Blindness")) {
						battlePublicScreenInfoType = BattlePublicScreenInfoType.GetSkillB;
					} else if (skillId == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "SpeedUp")) {
						battlePublicScreenInfoType = BattlePublicScreenInfoType.GetSkillC;
					} else if (skillId == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Invincible")) {
						battlePublicScreenInfoType = BattlePublicScreenInfoType.GetSkillD;
					} else {
						return;
					}
					EventMachine.SendEvent (BattleEventID.EventID_UI2PublicScreenInfo, battlePublicScreenInfoType, ID);
				}
			}
			// All out-of-order markers in the batch go to the UI as one event.
			if (WrongRects.Count > 0)
				EventMachine.SendEvent (BattleRaceEventID.EventID_GetWrongChekcPointUI, WrongRects);
		}

		/// <summary>
		/// Fires the held skill only while a pickup is pending: the flag is closed and an ID is
		/// set. It sends the ID to the robot, starts the cooldown and clears the held ID.
		/// </summary>
		private void OnSendRandomSkill (params object[] args) {
			if (RandomSkillIntervalFlag || RandomSkillID == -1)
				return;
			Debug.LogWarning ("race:---->OnSendRandomSkill:skillID" + RandomSkillID);
			mController.SendInfraredRay (RandomSkillID);

			EventMachine.SendEvent (BattleEventID.EventID_SendRandomSkillUI, RandomSkillID);
			// StartCoroutine runs the cooldown up to its first yield at once, so the first
			// cooldown event still carries the skill ID. Later ones see -1 after the reset below.
			StartCoroutine (IRandomSkillCD ());
			CallCmdSetRandomSkillID (-1);
			NetworkmRandomSkillID = -1;

			EventMachine.SendEvent (CommonEventID.Event_Analytic, "rm_app_battle_function_usage", "battle_random_skill");
		}

		/// <summary>
		/// Adds frame time each frame and reports progress until RandomSkill_CD is reached. It then
		/// sends a final report and reopens pickups. E.g. with a 3 s cooldown at 60 fps, this is
		/// about 180 updates.
		/// </summary>
		private IEnumerator IRandomSkillCD () {
			var CdTime = 0f;
			while (CdTime < RandomSkill_CD) {
				CdTime += Time.deltaTime;
				EventMachine.SendEvent (BattleEventID.EventID_RandomSKillCDUI, CdTime, RandomSkill_CD, RandomSkillID);
				yield return true;
			}
			EventMachine.SendEvent (BattleEventID.EventID_RandomSKillCDUI, CdTime, RandomSkill_CD, RandomSkillID);
			RandomSkillIntervalFlag = true;
		}

		#endregion

		#region network sync
		/// <summary>
		/// Every synced field has a property like this. It is the only write path that marks the
		/// field dirty for OnSerialize.
		/// </summary>
		public int NetworkmLapNum {
			get {
				return mLapNum;
			}
			set {
				// On a host, the hook is run by hand for the local client. The guard stops the
				// hook, which writes back through this same property, from calling itself again.
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetLapNum (value);
					syncVarHookGuard = false;
				}
				// Stores the value and sets this field's bit in syncVarDirtyBits. OnSerialize and
				// OnDeserialize use the same bit for this field.
				SetSyncVar (value, ref mLapNum, 1024u);
			}
		}

		public int NetworkmCurrentLap {
			get {
				return mCurrentLap;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetCurrentLap (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mCurrentLap, 2048u);
			}
		}

		public int NetworkmCheckPointNum {
			get {
				return mCheckPointNum;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetCheckPointNum (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mCheckPointNum, 4096u);
			}
		}

		public int NetworkmCurrentCheckPointID {
			get {
				return mCurrentCheckPointID;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetCurrentCheckPointID (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mCurrentCheckPointID, 8192u);
			}
		}

		public bool NetworkmIsRaceOVer {
			get {
				return mIsRaceOVer;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetIsRaceOVer (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mIsRaceOVer, 16384u);
			}
		}

		public bool NetworkmCurrentCheckPointIDChange {
			get {
				return mCurrentCheckPointIDChange;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetCurrentCheckPointIDChange (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mCurrentCheckPointIDChange, 32768u);
			}
		}

		public int NetworkmFinalRank {
			get {
				return mFinalRank;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetFinalRank (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mFinalRank, 65536u);
			}
		}

		public long NetworkmRaceTime {
			get {
				return mRaceTime;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetRaceTime (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mRaceTime, 131072u);
			}
		}

		public long NetworkmCurrentCheckPointTime {
			get {
				return mCurrentCheckPointTime;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetCurrentCheckPointTime (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mCurrentCheckPointTime, 262144u);
			}
		}

		public int NetworkmColorID {
			get {
				return mColorID;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetColorID (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mColorID, 524288u);
			}
		}

		public int NetworkmRandomSkillID {
			get {
				return mRandomSkillID;
			}
			set {
				if (NetworkServer.localClientActive && !syncVarHookGuard) {
					syncVarHookGuard = true;
					SetRandomSkillID (value);
					syncVarHookGuard = false;
				}
				SetSyncVar (value, ref mRandomSkillID, 1048576u);
			}
		}

		/// <summary>
		/// Server-side entry for a received command. It refuses to run when no server is active,
		/// then reads the argument in the format the matching CallCmd wrote it.
		/// </summary>
		protected static void InvokeCmdCmdSetCheckPointNum (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetCheckPointNum called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetCheckPointNum ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetCurrentCheckPointID (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetCurrentCheckPointID called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetCurrentCheckPointID ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetLapNum (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetLapNum called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetLapNum ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetCurrentLap (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetCurrentLap called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetCurrentLap ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetCurrentCheckPointTime (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetCurrentCheckPointTime called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetCurrentCheckPointTime ((long) reader.ReadPackedUInt64 ());
		}

		protected static void InvokeCmdCmdSetColorID (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetColorID called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetColorID ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetRandomSkillID (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetRandomSkillID called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetRandomSkillID ((int) reader.ReadPackedUInt32 ());
		}

		protected static void InvokeCmdCmdSetCurrentCheckPointIDChange (NetworkBehaviour obj, NetworkReader reader) {
			if (!NetworkServer.active) {
				Debug.LogError ("Command CmdSetCurrentCheckPointIDChange called on client.");
				return;
			}
			((BattlePlayerRace) obj).CmdSetCurrentCheckPointIDChange (reader.ReadBoolean ());
		}

		/// <summary>
		/// Builds the shared command header: a zero short reserving the message length, the Command
		/// message type, the command key, and this object's network ID so the server can find the
		/// target.
		/// </summary>
		NetworkWriter CreateCommandWriter (int commandHash) {
			var writer = new NetworkWriter ();
			writer.Write ((short) 0);
			writer.Write ((short) MsgType.Command);
			writer.WritePackedUInt32 ((uint) commandHash);
			writer.Write (GetComponent<NetworkIdentity> ().netId);
			return writer;
		}

		/// <summary>
		/// Each CallCmd follows this pattern: it drops the call with an error when no client is
		/// active, runs the Cmd directly on a host, and otherwise serializes the argument and sends
		/// it on channel 0.
		/// </summary>
		public void CallCmdSetCheckPointNum (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetCheckPointNum called on server.");
				return;
			}
			// On a host, no message is needed, because the server code can run in this process.
			if (isServer) {
				CmdSetCheckPointNum (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetCheckPointNum);
			// Negative ints survive the trip: -1 is cast to 0xFFFFFFFF, sent packed, and cast back
			// to -1 by the invoker.
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetCheckPointNum");
		}

		public void CallCmdSetCurrentCheckPointID (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetCurrentCheckPointID called on server.");
				return;
			}
			if (isServer) {
				CmdSetCurrentCheckPointID (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetCurrentCheckPointID);
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetCurrentCheckPointID");
		}

		public void CallCmdSetLapNum (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetLapNum called on server.");
				return;
			}
			if (isServer) {
				CmdSetLapNum (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetLapNum);
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetLapNum");
		}

		public void CallCmdSetCurrentLap (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetCurrentLap called on server.");
				return;
			}
			if (isServer) {
				CmdSetCurrentLap (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetCurrentLap);
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetCurrentLap");
		}

		public void CallCmdSetCurrentCheckPointTime (long value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetCurrentCheckPointTime called on server.");
				return;
			}
			if (isServer) {
				CmdSetCurrentCheckPointTime (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetCurrentCheckPointTime);
			writer.WritePackedUInt64 ((ulong) value);
			SendCommandInternal (writer, 0, "CmdSetCurrentCheckPointTime");
		}

		public void CallCmdSetColorID (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetColorID called on server.");
				return;
			}
			if (isServer) {
				CmdSetColorID (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetColorID);
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetColorID");
		}

		public void CallCmdSetRandomSkillID (int value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetRandomSkillID called on server.");
				return;
			}
			if (isServer) {
				CmdSetRandomSkillID (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetRandomSkillID);
			writer.WritePackedUInt32 ((uint) value);
			SendCommandInternal (writer, 0, "CmdSetRandomSkillID");
		}

		public void CallCmdSetCurrentCheckPointIDChange (bool value) {
			if (!NetworkClient.active) {
				Debug.LogError ("Command function CmdSetCurrentCheckPointIDChange called on server.");
				return;
			}
			if (isServer) {
				CmdSetCurrentCheckPointIDChange (value);
				return;
			}
			var writer = CreateCommandWriter (kCmdCmdSetCurrentCheckPointIDChange);
			writer.Write (value);
			SendCommandInternal (writer, 0, "CmdSetCurrentCheckPointIDChange");
		}

		/// <summary>
		/// Writes this class's synced fields after the base class's data. OnDeserialize must read
		/// fields in exactly the same order.
		/// </summary>
		public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
			bool baseWritten = base.OnSerialize (writer, forceAll);
			// On a full sync, all eleven fields are written with no mask, in declaration order.
			if (forceAll) {
				writer.WritePackedUInt32 ((uint) mLapNum);
				writer.WritePackedUInt32 ((uint) mCurrentLap);
				writer.WritePackedUInt32 ((uint) mCheckPointNum);
				writer.WritePackedUInt32 ((uint) mCurrentCheckPointID);
				writer.Write (mIsRaceOVer);
				writer.Write (mCurrentCheckPointIDChange);
				writer.WritePackedUInt32 ((uint) mFinalRank);
				writer.WritePackedUInt64 ((ulong) mRaceTime);
				writer.WritePackedUInt64 ((ulong) mCurrentCheckPointTime);
				writer.WritePackedUInt32 ((uint) mColorID);
				writer.WritePackedUInt32 ((uint) mRandomSkillID);
				return true;
			}

			// On a delta sync, the dirty mask is written once, just before the first dirty field,
			// followed only by the fields whose bit is set, in bit order.
			bool written = false;
			if (BeginDirtyWrite (writer, 1024u, ref written))
				writer.WritePackedUInt32 ((uint) mLapNum);
			if (BeginDirtyWrite (writer, 2048u, ref written))
				writer.WritePackedUInt32 ((uint) mCurrentLap);
			if (BeginDirtyWrite (writer, 4096u, ref written))
				writer.WritePackedUInt32 ((uint) mCheckPointNum);
			if (BeginDirtyWrite (writer, 8192u, ref written))
				writer.WritePackedUInt32 ((uint) mCurrentCheckPointID);
			if (BeginDirtyWrite (writer, 16384u, ref written))
				writer.Write (mIsRaceOVer);
			if (BeginDirtyWrite (writer, 32768u, ref written))
				writer.Write (mCurrentCheckPointIDChange);
			if (BeginDirtyWrite (writer, 65536u, ref written))
				writer.WritePackedUInt32 ((uint) mFinalRank);
			if (BeginDirtyWrite (writer, 131072u, ref written))
				writer.WritePackedUInt64 ((ulong) mRaceTime);
			if (BeginDirtyWrite (writer, 262144u, ref written))
				writer.WritePackedUInt64 ((ulong) mCurrentCheckPointTime);
			if (BeginDirtyWrite (writer, 524288u, ref written))
				writer.WritePackedUInt32 ((uint) mColorID);
			if (BeginDirtyWrite (writer, 1048576u, ref written))
				writer.WritePackedUInt32 ((uint) mRandomSkillID);

			// With none of these bits dirty, the mask is still written, so the reader always has
			// one to read.
			if (!written)
				writer.WritePackedUInt32 (syncVarDirtyBits);
			return written | baseWritten;
		}

		/// <summary>
		/// Reports whether a field's bit is dirty, and writes the full dirty mask the first time
		/// any field qualifies.
		/// </summary>
		bool BeginDirtyWrite (NetworkWriter writer, uint dirtyBit, ref bool written) {
			if ((syncVarDirtyBits & dirtyBit) == 0u)
				return false;
			if (!written) {
				writer.WritePackedUInt32 (syncVarDirtyBits);
				written = true;
			}
			return true;
		}

		/// <summary>
		/// A full state sets the fields directly, without hooks. A delta reads the mask and applies
		/// each present field through its hook, so UI events fire on clients.
		/// </summary>
		public override void OnDeserialize (NetworkReader reader, bool initialState) {
			base.OnDeserialize (reader, initialState);
			if (initialState) {
				mLapNum = (int) reader.ReadPackedUInt32 ();
				mCurrentLap = (int) reader.ReadPackedUInt32 ();
				mCheckPointNum = (int) reader.ReadPackedUInt32 ();
				mCurrentCheckPointID = (int) reader.ReadPackedUInt32 ();
				mIsRaceOVer = reader.ReadBoolean ();
				mCurrentCheckPointIDChange = reader.ReadBoolean ();
				mFinalRank = (int) reader.ReadPackedUInt32 ();
				mRaceTime = (long) reader.ReadPackedUInt64 ();
				mCurrentCheckPointTime = (long) reader.ReadPackedUInt64 ();
				mColorID = (int) reader.ReadPackedUInt32 ();
				mRandomSkillID = (int) reader.ReadPackedUInt32 ();
				return;
			}

			// The bit tests run in the same order OnSerialize wrote the fields, which keeps the
			// reader aligned with the data.
			int dirtyBits = (int) reader.ReadPackedUInt32 ();
			if ((dirtyBits & 1024) != 0)
				SetLapNum ((int) reader.ReadPackedUInt32 ());
			if ((dirtyBits & 2048) != 0)
				SetCurrentLap ((int) reader.ReadPackedUInt32 ());
			if ((dirtyBits & 4096) != 0)
				SetCheckPointNum ((int) reader.ReadPackedUInt32 ());
			// The hook may itself send a Command that raises the checkpoint-change flag when the
			// ID differs from the stored one.
			if ((dirtyBits & 8192) != 0)
				SetCurrentCheckPointID ((int) reader.ReadPackedUInt32 ());
			if ((dirtyBits & 16384) != 0)
				SetIsRaceOVer (reader.ReadBoolean ());
			if ((dirtyBits & 32768) != 0)
				SetCurrentCheckPointIDChange (reader.ReadBoolean ());
			if ((dirtyBits & 65536) != 0)
				SetFinalRank ((int) reader.ReadPackedUInt32 ());
			if ((dirtyBits & 131072) != 0)
				SetRaceTime ((long) reader.ReadPackedUInt64 ());
			if ((dirtyBits & 262144) != 0)
				SetCurrentCheckPointTime ((long) reader.ReadPackedUInt64 ());
			if ((dirtyBits & 524288) != 0)
				SetColorID ((int) reader.ReadPackedUInt32 ());
			if ((dirtyBits & 1048576) != 0)
				SetRandomSkillID ((int) reader.ReadPackedUInt32 ());
		}
		#endregion
	}
}
