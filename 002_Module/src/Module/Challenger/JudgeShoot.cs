/*
 * Runs a timed shooting challenge through five states: Ready, Play, SpeedUp, LevelUp and End.
 * RePlay runs on each enable; it checks the controller connection, resets score and level, and
 * enters Ready, which asks for the ready animation, and the ReadyAnimaEnd event then switches to
 * Play. Play spawns numbered markers and counts down a timer, and each hit reported by the
 * shot-target event removes a marker and adds 100 points. Clearing three sets moves to SpeedUp or
 * LevelUp, and each returns to Play at the next level after a 3-second clock. Time running out
 * leads to End, where the name and score join a ranking kept in memory. Awake overrides two judge
 * configuration values for the game's lifetime, and OnDestroy writes them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Base.CONTROL;
using COMMON;
using DG.Tweening;
using BRIREREL.Foundations;
using Module.Account;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Module.Challenger
{
    public class JudgeShoot : MonoBehaviour
    {
        /// <summary>
        /// Gun value found before Awake overwrites it, so OnDestroy can put it back.
        /// </summary>
        private int restore_gunType;

        void Awake()
        {
            // The read must come before the SetValue below, or the saved value would be the
            // override of 1.
            restore_gunType = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData",
                   "JudgeConfiguration", "Gun", "value");
            ConfigurationManager.SetValue(1, "SinglePlayerConfigurationData",
                       "JudgeConfiguration", "Gun", "value");

            ConfigurationManager.SetValue(200, "SinglePlayerConfigurationData",
                       "JudgeConfiguration", "OverheatIncrease", "value");
            // Registered here and removed only in OnDestroy, so the handler stays active while the
            // object is disabled and re-enabled.
            EventMachine.Register(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimaEnd);

            // Shifts the score panel left by the notch height. Awake runs once per instance, so
            // the shift is not applied again on each enable.
            Vector2 vector = transform.Find("PlayState/ScorePanel").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("PlayState/ScorePanel").GetComponent<RectTransform>().anchoredPosition = new Vector2(vector.x - GlobeValue.NotchHeight, vector.y);
        }

        void OnEnable()
        {
            RePlay();
        }

        void OnDisable()
        {
            // Closes the stay-duration analytic only when leaving mid-game, because StateEnd.Enter
            // already sends the closing event.
            if (mStateMachine != null && (state)mStateMachine.CurrentStateKey() != state.End)
            {
                EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_shoot", false);
            }
        }

        public void OnDestroy()
        {
            ConfigurationManager.SetValue(restore_gunType, "SinglePlayerConfigurationData",
                       "JudgeConfiguration", "Gun", "value");
            ConfigurationManager.SetValue(0, "SinglePlayerConfigurationData",
                       "JudgeConfiguration", "OverheatIncrease", "value");
            // Ranking records exist only for this component's life and are dropped here.
            records = new List<Record>();


            if (mStateMachine != null)
            {
                mStateMachine.End();
            }
            EventMachine.Unregister(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimaEnd);
        }

        void Update()
        {
            if (mStateMachine != null)
            {
                mStateMachine.Update();
            }
        }
        #region public function
        public void RePlay()
        {
            // With no connected controller it shows a prompt and returns before touching score or
            // state, so the game does not start.
            if (!ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("single_device_not_connect"), null, "", "");
                return;
            }
            this.Score = 0;
            _curLevel = 0;
            // The state machine is built once and reused on every later replay.
            if(mStateMachine == null)
            {
                InitilizeState();
            }
            mStateMachine.ChangeState(state.Ready);
        }
        #endregion
        #region private properties
        /// <summary>
        /// Number of marker sets the player must clear at one level entry before moving to SpeedUp
        /// or LevelUp.
        /// </summary>
        private int ARRINLEVEL = 3;
        /// <summary>
        /// The level ID encodes stage and sub-level as tens and units (23 is stage 2, step 3), time
        /// is the seconds allowed per set, and markerNum is the number of markers per set.
        /// </summary>
        private struct Level
        {
            public int _levelID;
            public float _time;
            public int _markerNum;
            public Level(int id, float time, int num)
            {
                _levelID = id;
                _time = time;
                _markerNum = num;
            }
        }

        /// <summary>
        /// Fifteen entries indexed by _curLevel, and markerNum never exceeds the five codes that
        /// CreateLevel draws from.
        /// </summary>
        private Level[] _Levels = new Level[]
        {
            new Level(11,10f,1),new Level(12,7f,1),new Level(13,4f,1),
            new Level(21,10f,2),new Level(22,7f,2),new Level(23,4f,2),
            new Level(31,10f,3),new Level(32,8f,3),new Level(33,5f,3),
            new Level(41,13f,4),new Level(42,10f,4),new Level(43,7f,4),
            new Level(51,14f,5),new Level(52,11f,5),new Level(53,8f,5)
        };
        private int _score;
        private int Score
        {
            get
            {
                return _score;
            }
            // Every assignment, including the reset to 0 in RePlay, refreshes the score text and
            // plays a punch-scale tween.
            set
            {
                _score = value;
                transform.Find("PlayState/ScorePanel/Score").GetComponent<Text>().text = _score.ToString();
                transform.Find("PlayState/ScorePanel/Score").DOPunchScale(Vector3.one * .5f, .2f, 10, 1);
            }
        }
        public struct Marker
        {
            public String Code;
            public int HP;
            public Marker(string code, int hp)
            {
                Code = code;
                HP = hp;
            }
        }
        private int _curLevel;

        private List<Record> records = new List<Record>();
        #endregion
        #region state
        enum state
        {
            Ready, Play, SpeedUp, LevelUp, End
        }
        StateMachine<JudgeShoot> mStateMachine;

        void InitilizeState()
        {
            mStateMachine = new StateMachine<JudgeShoot>(this);
            mStateMachine.Add(state.Ready, new StateReady());
            mStateMachine.Add(state.Play, new StatePlay());
            mStateMachine.Add(state.SpeedUp, new StateSpeedUp());
            mStateMachine.Add(state.LevelUp, new StateLevelUp());
            mStateMachine.Add(state.End, new StateEnd());
            mStateMachine.SetCurrentState(state.Ready);
        }


        /// <summary>
        /// Callback that the 3-second clock in SpeedUp and LevelUp uses to return to Play.
        /// </summary>
        private void ChangeStateToPlay()
        {
            mStateMachine.ChangeState(state.Play);
        }

        public void OnReadyAnimaEnd(params object[] args)
        {
            mStateMachine.ChangeState(state.Play);
        }
        #region end func
        public void OnEnterNewRecords()
        {
            // An empty input field falls back to "Player 1".
            string name = transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().text;
            if (name == "")
            {
                name = "Player 1";
            }
            Record record = new Record(name, Score);
            records.Add(record);
            // Sorts in descending order of score, so index 0 is the best. List.Sort is not stable,
            // so tied scores may change order.
            records.Sort(delegate (Record x, Record y)
            {
                return y.rScore.CompareTo(x.rScore);
            });


            transform.Find("EndState/ResultPanel").gameObject.SetActive(false);
            transform.Find("EndState/RankingPanel/Name").GetComponent<Text>().text = name;
            transform.Find("EndState/RankingPanel/Score").GetComponent<Text>().text = Score.ToString();
            Transform Content = transform.Find("EndState/RankingPanel/List/Viewport/Content");
            // Starts at index 1, so child 0 survives while earlier rows are destroyed before the
            // list is rebuilt.
            for (int i = 1; i < Content.childCount; i++)
            {
                Destroy(Content.GetChild(i).gameObject);
            }
            // Shows at most the top five records. For example, with 7 records only ranks 1 to 5
            // appear.
            for (int i = 0; i < records.Count && i < 5; i++)
            {
                GameObject cell = Instantiate(Content.Find("Cell").gameObject, Content);
                cell.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                cell.transform.Find("Name").GetComponent<Text>().text = records[i].rName;
                cell.transform.Find("Score").GetComponent<Text>().text = records[i].rScore.ToString();
                // Odd rows (ranks 2 and 4) turn on their background image, giving alternating
                // stripes.
                if ((i % 2) == 1)
                {
                    cell.GetComponent<Image>().enabled = true;
                }
                cell.SetActive(true);
            }
            transform.Find("EndState/RankingPanel").gameObject.SetActive(true);
            BRIRERELUserGrowthManger.defaultManager().UpdateUserChallengeShootScore(Score);
        }

        public void OnEndGame()
        {
            EventMachine.SendEvent(ChallengerEventID.EndGame, "ChallengerShootGame");
        }
        #endregion
        public struct Record
        {
            public string rName;
            public int rScore;
            public Record(string name, int score)
            {
                rName = name;
                rScore = score;
            }
        }
        #endregion
        #region state
        class StateReady : State<JudgeShoot>
        {
            private JudgeShoot _root;

            public override void Enter(JudgeShoot root)
            {
                // Robot control stays locked during the ready animation, and Exit unlocks it when
                // Play begins.
                EventMachine.SendEvent(ChallengerEventID.PlayReadyAnima);

                EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, true);
                // Opens the stay-duration analytic. StateEnd sends the matching close, or
                // OnDisable does if the game is left early.
                EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_shoot", true);
            }

            public override void Exit(JudgeShoot root)
            {
                EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, false);


            }


        }

        class StatePlay : State<JudgeShoot>
        {
            private JudgeShoot _root;
            /// <summary>
            /// Seconds left for the current set. Judge counts it down and TimeSliderLerp displays
            /// it.
            /// </summary>
            private float _time;

            /// <summary>
            /// Markers hit in the current set, compared against _level._markerNum.
            /// </summary>
            int _CurrTargetCount;
            /// <summary>
            /// Sets cleared so far at this level entry, compared against ARRINLEVEL.
            /// </summary>
            int _CurrArray;
            Level _level;

            private List<Marker> _markers = new List<Marker>();

            public override void Enter(JudgeShoot root)
            {
                _root = root;
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(true);
                root.transform.parent.Find("IrShootMarker").gameObject.SetActive(true);
                // Music only starts if not already playing, so returning from SpeedUp or LevelUp
                // does not restart it.
                if (!root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Play();
                }
                root.transform.Find("PlayState").gameObject.SetActive(true);
                // The hit handler is registered only while in Play and removed in Exit, so shots
                // outside Play score nothing.
                EventMachine.Register(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);
                // Resets on each entry, so every level, including a repeated last level, needs a
                // fresh ARRINLEVEL sets.
                _CurrArray = 0;
                root.StartCoroutine(Judge());
                root.StartCoroutine(TimeSliderLerp());
            }

            public override void Exit(JudgeShoot root)
            {
                root.transform.Find("PlayState").gameObject.SetActive(false);
                EventMachine.Unregister(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);
                // Stops Judge and TimeSliderLerp, along with any other coroutine running on the
                // root.
                root.StopAllCoroutines();
            }
            void CreateLevel()
            {
                _level = _root._Levels[_root._curLevel];
                // Shows the level ID as "stage - step", for example 32 becomes "3 - 2".
                _root.transform.Find("PlayState/LevelPanel/Level").GetComponent<Text>().text = (_level._levelID / 10).ToString() + " - " + (_level._levelID % 10).ToString();
                _time = _level._time;
                _CurrTargetCount = 0;
                Debug.Log(_time);
                Transform Markers = _root.transform.Find("PlayState/Markers");
                // Skips the first two children and any child named "Marker", and destroys the
                // markers left over from the previous set.
                for (int i = 2; i < Markers.childCount; i++)
                {
                    Transform marker = Markers.GetChild(i);
                    if (marker.name != "Marker")
                    {
                        UnityEngine.Object.Destroy(marker.gameObject);
                    }
                }
                GameObject MarkerPfb = _root.transform.Find("PlayState/Markers/Marker").gameObject;
                // Codes are drawn without replacement, so the markers within one set always have
                // distinct numbers.
                List<string> strs = new List<string>() { "1", "2", "3", "4", "5" };
                for (int i = 0; i < _level._markerNum; i++)
                {
                    string str = strs[UnityEngine.Random.Range(0, strs.Count)];
                    strs.Remove(str);
                    _markers.Add(new Marker(str, 3));

                    GameObject NewMarker = GameObject.Instantiate(MarkerPfb, MarkerPfb.transform.parent);
                    NewMarker.transform.Find("Text").GetComponent<Text>().text = str;
                    NewMarker.SetActive(true);
                }
                // The slider maximum equals the per-set time, and Judge reuses it to refill the
                // timer after each cleared set.
                _root.transform.Find("PlayState/TimeSlider").GetComponent<Slider>().maxValue = _level._time;
            }

            IEnumerator Judge()
            {
                // Loops once per frame. It first checks whether all sets are done, then whether
                // the current set is cleared, then whether time has run out.
                CreateLevel();
                while (true)
                {
                    _time -= Time.deltaTime;
                    if (_CurrArray >= this._root.ARRINLEVEL)
                    {
                        // A level whose ID ends in 3 moves to LevelUp and any other to SpeedUp.
                        // For example, 13 goes to LevelUp and 11 to SpeedUp.
                        if (_root._Levels[_root._curLevel]._levelID % 10 == 3)
                        {
                            _root.mStateMachine.ChangeState(state.LevelUp);
                        }
                        else
                        {
                            _root.mStateMachine.ChangeState(state.SpeedUp);
                        }
                        yield break;

                    }
                    if (_CurrTargetCount >= _level._markerNum)
                    {
                        _CurrArray++;
                        // Refills the timer before the one-second checker pause, and the countdown
                        // is skipped while the coroutine waits.
                        _time = _root.transform.Find("PlayState/TimeSlider").GetComponent<Slider>().maxValue;
                        _root.transform.Find("PlayState/TimeSlider/Fill Area/WhiteEffect").GetComponent<Animator>().Play("TimeSliderWhite");
                        _root.transform.Find("PlayState/Markers/Checker").gameObject.SetActive(true);
                        yield return new WaitForSeconds(1.0f);
                        _root.transform.Find("PlayState/Markers/Checker").gameObject.SetActive(false);
                        // After the final set no new markers are spawned, and the next frame takes
                        // the transition branch above.
                        if (_CurrArray < this._root.ARRINLEVEL)
                        {
                            CreateLevel();
                        }
                    }
                    // Running out of time in any set ends the whole game.
                    if (_time <= 0)
                    {
                        _root.mStateMachine.ChangeState(state.End);
                        yield break;
                    }
                    yield return null;
                }
            }
            IEnumerator TimeSliderLerp()
            {
                Slider timeSlider = _root.transform.Find("PlayState/TimeSlider").GetComponent<Slider>();
                Text timeText = _root.transform.Find("PlayState/TimeSlider/TimeText").GetComponent<Text>();
                while (true)
                {
                    // The "00.00" format pads the value, so 7.5 shows as "07.50".
                    timeText.text = _time.ToString("00.00");
                    // Eases the slider toward the remaining time instead of setting it directly.
                    // At 60 fps the step is about a third of the gap per frame.
                    timeSlider.value = Mathf.Lerp(timeSlider.value, _time, Time.deltaTime * 20);
                    yield return null;
                }
            }

            private void OnTarget(params object[] args)
            {
                // Shot codes 11 to 15 map to marker labels "1" to "5". Any other code keeps
                // "NULL", which matches no marker.
                int n = (int)args[0];
                string str = "NULL";
                switch (n)
                {
                    case 11:
                        str = "1";
                        break;
                    case 12:
                        str = "2";
                        break;
                    case 13:
                        str = "3";
                        break;
                    case 14:
                        str = "4";
                        break;
                    case 15:
                        str = "5";
                        break;
                }
                Transform Markers = _root.transform.Find("PlayState/Markers");
                // Only the first matching marker is removed, and the return stops a single shot
                // from scoring twice.
                for (int i = 2; i < Markers.childCount; i++)
                {
                    Transform marker = Markers.GetChild(i);
                    if (marker.Find("Text").GetComponent<Text>().text == str)
                    {
                        UnityEngine.Object.Destroy(marker.gameObject);
                        GameObject num = GameObject.Instantiate(_root.transform.Find("PlayState/Add100").gameObject, _root.transform.Find("PlayState"));
                        num.SetActive(true);
                        // The +100 popup removes itself after one second.
                        UnityEngine.Object.Destroy(num, 1f);
                        _CurrTargetCount++;
                        _root.Score += 100;
                        return;
                    }
                }
            }

        }

        class StateSpeedUp : State<JudgeShoot>
        {
            public override void Enter(JudgeShoot root)
            {
                root.transform.Find("SpeedUpState").gameObject.SetActive(true);
                // Advances to the next level unless already at the last entry, which then repeats.
                // For example, index 14 stays 14.
                if (root._curLevel + 1 < root._Levels.Length)
                {
                    root._curLevel++;
                }
                Singleton<ClockMachine>.Instance.CreateClock(3, root.ChangeStateToPlay);
            }

            public override void Exit(JudgeShoot root)
            {
                root.transform.Find("SpeedUpState").gameObject.SetActive(false);
            }

        }

        class StateLevelUp : State<JudgeShoot>
        {
            public override void Enter(JudgeShoot root)
            {
                root.transform.Find("LevelUpState").gameObject.SetActive(true);
                // Uses the same advance rule as SpeedUp and shows a different panel.
                if (root._curLevel + 1 < root._Levels.Length)
                {
                    root._curLevel++;
                }
                Singleton<ClockMachine>.Instance.CreateClock(3, root.ChangeStateToPlay);
            }

            public override void Exit(JudgeShoot root)
            {
                root.transform.Find("LevelUpState").gameObject.SetActive(false);
            }

        }
        class StateEnd : State<JudgeShoot>
        {
            public override void Enter(JudgeShoot root)
            {
                if (root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Stop();
                }
                // Locks robot control again while the result screen is shown, and Exit releases
                // it.
                EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, true);
                EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_function_stay_duration", "single_challenge_shoot", false);
                // Turns off the detection objects that StatePlay.Enter enabled.
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(false);
                root.transform.parent.Find("IrShootMarker").gameObject.SetActive(false);
                root.transform.Find("EndState").gameObject.SetActive(true);
                root.transform.Find("EndState/ResultPanel/Score").GetComponent<Text>().text = root.Score.ToString();
                // Focuses the name field so the player can type straight away.
                root.transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().Select();
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).StopCustomSkill(null);
            }



            public override void Exit(JudgeShoot root)
            {
                // Hides the end panels and restores the result panel, so the next game's end
                // screen opens on the result view again.
                root.transform.Find("EndState").gameObject.SetActive(false);
                root.transform.Find("EndState/RankingPanel").gameObject.SetActive(false);
                root.transform.Find("EndState/ResultPanel").gameObject.SetActive(true);
                EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, false);

            }

        }
        #endregion
    }
}
