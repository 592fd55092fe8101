/*
 * Runs a timed race in which the player must shoot a configured number of markers, driving a
 * three-state machine Ready → Play → End. Awake reads the marker count and launcher mode and
 * overrides the gun and overheat configuration, which OnDestroy resets. Ready waits for
 * ChallengerEventID.ReadyAnimaEnd. Play enables the matching shooter and vision detection, counts
 * up RaceTime each frame and ticks off markers as ShotTarget events arrive. End shows the final
 * time and a name field, and OnEnterNewRecords then adds the entry to an in-memory list sorted by
 * time and shows the top five.
 */
using COMMON;
using BRIREREL.Foundations;
using Base.CONTROL;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Language = COMMON.Languages;
using LOGIC;
using UI;

namespace Module.Challenger
{
    /// <summary>
    /// 比赛裁判，
    /// 负责获取场上相关数据并上传
    /// 记录比赛时长，最终得分由Leaderboard负责判定
    /// </summary>
    public class JudgeRace : MonoBehaviour
    {
        /// <summary>
        /// Keys for mStateMachine; OnDisable compares against End to decide whether the duration
        /// analytic still needs closing.
        /// </summary>
        enum state
        {
            Ready,
            Play,
            End
        }

        int markerNumber;
        /// <summary>
        /// When Play and End toggle the shooter, 0 selects WgShootMarker and any other value
        /// selects IrShootMarker.
        /// </summary>
        int launcherType;
        /// <summary>
        /// Gun setting read in Awake and written back in OnDestroy.
        /// </summary>
        int restore_launcherType;
        string _raceTimeString;
        float _raceTime;
        float RaceTime
        {
            set
            {
                _raceTime = value;
                // Shows minutes and seconds with two decimals, so 75.5 gives "01:15.50". The
                // on-screen text is refreshed on every set, which happens each Play frame.
                _raceTimeString = $"{Mathf.FloorToInt(_raceTime / 60):D2}:{_raceTime % 60:00.00}";
                transform.Find("PlayState/Time").GetComponent<Text>().text = _raceTimeString;
            }
            get
            {
                return _raceTime;
            }
        }

        StateMachine<JudgeRace> mStateMachine;
        /// <summary>
        /// Held only in memory for the lifetime of this component; OnEnterNewRecords sorts it
        /// fastest first.
        /// </summary>
        List<Record> records = new List<Record>();
        public struct Record
        {
            public string rName;
            public float rTime;
            public Record(string name, float time)
            {
                rName = name;
                rTime = time;
            }
        }

        void Awake()
        {
            // 设置比赛环数
            markerNumber = DataPool.FindChild("ChallengerRace", "MarkerNumber").GetValue<int>();

            // 设置发射器模式
            launcherType = 1 - DataPool.FindChild("ChallengerRace", "LauncherType").GetValue<int>();
            // The stored launcher value is inverted, so 0 becomes 1 and 1 becomes 0, before it is
            // written to the gun setting. The previous gun setting is saved first so OnDestroy can
            // restore it.
            restore_launcherType = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
            ConfigurationManager.SetValue(launcherType, "SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
            // Registered in Awake and removed in OnDestroy, so the handler stays live across
            // disable and enable.
            COMMON.EventMachine.Register(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimaEnd);

            // 设置小枪过热增量
            ConfigurationManager.SetValue(200, "SinglePlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value");

            // 适配圆角屏幕
            var temp = transform.Find("PlayState/ScorePanel").GetComponent<RectTransform>().anchoredPosition;
            // x is reduced by GlobeValue.NotchHeight. Example: a panel at x 40 with a 30-unit
            // notch ends at x 10.
            transform.Find("PlayState/ScorePanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x - GlobeValue.NotchHeight, temp.y);
        }

        // Update is called once per frame
        void Update()
        {
            if (mStateMachine != null)
                mStateMachine.Update();
        }
        void OnEnable()
        {
            RePlay();
        }


        void OnDisable()
        {
            // End.Enter already sends the closing analytic, so it is sent here only when leaving
            // mid-race. Ready.Enter sent the opening one.
            if (mStateMachine != null && (state)mStateMachine.CurrentStateKey() != state.End)
            {
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_race", false);
            }
        }
        public void RePlay()
        {
            // Without a connected controller nothing is reset: the prompt shows, and the state
            // machine keeps its state or stays unbuilt.
            if (!ControllerFactory.GetControl((GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)).IsConnect())
            {
                InfoShow.ShowPrompt(Language.GetTextByKey("single_device_not_connect"), null, "");
                return;
            }

            // Resetting the time also clears the on-screen clock through the RaceTime setter.
            RaceTime = 0.0f;
            // The first connected enable builds the machine starting in Ready; later ones switch
            // it back to Ready.
            if (mStateMachine == null)
                InitilizeState();
            else
                mStateMachine.ChangeState(state.Ready);


        }
        void OnDestroy()
        {
            if (mStateMachine != null)
                mStateMachine.End();
            COMMON.EventMachine.Unregister(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimaEnd);
            // The gun goes back to its saved value, and OverheatIncrease is set to 0.
            ConfigurationManager.SetValue(restore_launcherType, "SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
            ConfigurationManager.SetValue(0, "SinglePlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value");
        }

        // Start is called before the first frame update
        void Start()
        {

        }
        private void InitilizeState()
        {
            mStateMachine = new StateMachine<JudgeRace>(this);
            mStateMachine.Add(state.Ready, new StateReady());
            mStateMachine.Add(state.Play, new StatePlay());
            mStateMachine.Add(state.End, new StateEnd());
            mStateMachine.SetCurrentState(state.Ready);
        }
        public void OnReadyAnimaEnd(params object[] args)
        {
            // Assumes the machine exists, which requires a connected RePlay to have run first.
            mStateMachine.ChangeState(state.Play);
        }
        public void OnEnterNewRecords()
        {
            Record e = new Record();
            e.rName = transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().text;
            e.rTime = RaceTime;
            // An empty name falls back to "Player 1".
            if (e.rName == "") e.rName = "Player 1";
            records.Add(e);
            // Ascending time puts the fastest entry at index 0.
            records.Sort((Record x, Record y) =>
            {
                return x.rTime.CompareTo(y.rTime);
            });
            transform.Find("EndState/ResultPanel").gameObject.SetActive(false);
            transform.Find("EndState/RankingPanel/Name").GetComponent<Text>().text = e.rName;
            transform.Find("EndState/RankingPanel/Time").GetComponent<Text>().text = _raceTimeString;
            Transform content = transform.Find("EndState/RankingPanel/List/Viewport/Content");
            // Keeps child 0 and removes the rows left from the previous result before the list is
            // rebuilt.
            for (int i = 1; i < content.childCount; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            // Shows at most five rows, so with 7 records only the five fastest appear.
            for (int i = 0; i < records.Count && i < 5; i++)
            {
                GameObject o = GameObject.Instantiate(content.Find("Cell").gameObject, content);
                o.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                o.transform.Find("Name").GetComponent<Text>().text = records[i].rName;
                o.transform.Find("Time").GetComponent<Text>().text = Mathf.FloorToInt(records[i].rTime / 60).ToString("D2") + ":" + (records[i].rTime % 60).ToString("00.00");
                // Every second row (ranks 2 and 4) gets its background image enabled, striping the
                // list.
                if (i % 2 == 1) { o.GetComponent<Image>().enabled = true; }
                o.SetActive(true);
            }

            transform.Find("EndState/RankingPanel").gameObject.SetActive(true);
        }
        public void OnEndGame()
        {
            COMMON.EventMachine.SendEvent(ChallengerEventID.EndGame, "ChallengerRaceGame");
        }
        class StateReady : State<JudgeRace>
        {
            public override void Enter(JudgeRace root)
            {
                // Starts the intro animation and keeps the robot locked until the animation-end
                // event moves the machine to Play.
                COMMON.EventMachine.SendEvent(ChallengerEventID.PlayReadyAnima);
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, true);
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_race", true);
            }

            public override void Exit(JudgeRace root)
            {
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, false);
            }
        }

        class StatePlay : State<JudgeRace>
        {
            JudgeRace _root;
            int targetLeft;
            GameObject checkPointScore;
            public override void Enter(JudgeRace root)
            {
                _root = root;
                // Counts down from the configured marker number; reaching 0 ends the race.
                targetLeft = root.markerNumber;
                checkPointScore = _root.transform.Find("PlayState/ScorePanel/Score").gameObject;
                if (root.launcherType == 0)
                {
                    root.transform.parent.Find("WgShootMarker").gameObject.SetActive(true);
                }
                else
                {
                    root.transform.parent.Find("IrShootMarker").gameObject.SetActive(true);
                }
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(true);
                if (!root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Play();
                }
                // Create Markers
                GameObject markRoot = root.transform.Find("PlayState/Markers/Marker").gameObject;
                for (int i = 0; i < root.markerNumber; i++)
                {
                    // Each clone is named and labelled with its 1-based number, which OnTarget
                    // matches against.
                    GameObject o = GameObject.Instantiate(markRoot, markRoot.transform.parent);
                    o.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
                    o.name = (i + 1).ToString();
                    o.SetActive(true);
                }
                // Registered on Enter and removed on Exit, so shots count only during Play.
                COMMON.EventMachine.Register(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);
                root.transform.Find("PlayState").gameObject.SetActive(true);
            }


            public override void Execute(JudgeRace root)
            {
                // The clock adds scaled frame time only while in Play.
                root.RaceTime += Time.deltaTime;
            }
            public override void Exit(JudgeRace root)
            {
                root.transform.Find("PlayState").gameObject.SetActive(false);
                var markRoot = _root.transform.Find("PlayState/Markers");
                // Both loops start at 1, keeping child 0 of the markers and of the score rows.
                for (int i = 1; i < markRoot.childCount; i++)
                {
                    Destroy(markRoot.GetChild(i).gameObject);
                }
                for (int i = 1; i < checkPointScore.transform.parent.childCount; i++)
                {
                    Destroy(checkPointScore.transform.parent.GetChild(i).gameObject);
                }
                COMMON.EventMachine.Unregister(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);
            }
            void OnTarget(params object[] args)
            {
                int mId = (int)args[0];
                var markRoot = _root.transform.Find("PlayState/Markers");
                // find target
                for (int i = 1; i < markRoot.childCount; i++)
                {
                    Transform t = markRoot.GetChild(i);
                    // Shot IDs are 10 above the marker number, so ID 13 matches the marker named
                    // "3".
                    if (t.name == (mId - 10).ToString())
                    {
                        // Renaming stops a later event with the same ID from matching and counting
                        // twice.
                        t.name = mId + "hit";
                        t.transform.Find("Checker").gameObject.SetActive(true);
                        GameObject temp = GameObject.Instantiate(checkPointScore, checkPointScore.transform.parent);
                        // Adds a score row such as "3 -  00:12.40", built from the child index and
                        // the current clock.
                        temp.GetComponent<Text>().text = i.ToString() + " -  " + _root._raceTimeString;
                        targetLeft--;
                        break;
                    }
                }
                // all done!
                if (targetLeft == 0)
                {
                    // IDs with no matching marker leave targetLeft unchanged, so only distinct
                    // markers can end the race.
                    _root.mStateMachine.ChangeState(state.End);
                }
            }
        }
        class StateEnd : State<JudgeRace>
        {
            public override void Enter(JudgeRace root)
            {
                if (root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Stop();
                }

                // Shooting and detection are switched off here rather than in Play.Exit.
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(false);
                if (root.launcherType == 0)
                {
                    root.transform.parent.Find("WgShootMarker").gameObject.SetActive(false);
                }
                else
                {
                    root.transform.parent.Find("IrShootMarker").gameObject.SetActive(false);
                }
                root.transform.Find("EndState").gameObject.SetActive(true);
                root.transform.Find("EndState/ResultPanel/Score").GetComponent<Text>().text = root._raceTimeString;
                // The robot stays locked while the name is entered, and End.Exit unlocks it.
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, true);
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_race", false);

                // Select The Input Field To Popup The Keyboard
                root.transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().Select();

                // 停止吊射
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).StopCustomSkill();
            }
            public override void Exit(JudgeRace root)
            {
                // Puts the panels back to their starting layout, with the result visible and the
                // ranking hidden, for the next race.
                root.transform.Find("EndState").gameObject.SetActive(false);
                root.transform.Find("EndState/RankingPanel").gameObject.SetActive(false);
                root.transform.Find("EndState/ResultPanel").gameObject.SetActive(true);
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, false);
            }
        }

    }
}
