/*
 * Runs a timed letter-hitting game on a StateMachine: Ready shows a panel for two seconds, then
 * Play spawns markers labelled with distinct random letters A to E. Keys 1 to 5 send target events
 * through EventMachine, and each hit hides the matching marker and adds 100 to Source. A level is
 * passed after five cleared waves, each with its own time limit; sub-level 3 leads to LevelUp and
 * others to SpeedUp, and both advance _curLevel and return to Play after three seconds. When a
 * wave's time runs out, End shows the score, and OnEnterNewRecords stores a name and lists the top
 * three.
 */
using COMMON;
using BRIREREL.Foundations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewChallengerDemo : MonoBehaviour
{
    /// <summary>
    /// One on-screen target: its letter and a hit-point value, which CreateLevel sets to 3.
    /// </summary>
    public struct Marker
    {
        public string Code;
        public int HP;
        public Marker(string code,int hp)
        {
            Code = code;
            HP = hp;
        }
    }

    /// <summary>
    /// The two-digit _levelID holds the stage in its tens digit and the sub-level in its ones
    /// digit; _time is the seconds allowed per wave and _markerNum the markers per wave.
    /// </summary>
    private struct Level 
    {
        public int _levelID;
        public float _time;
        public int _markerNum;
        public Level(int id,float time,int num)
        {
            _levelID = id;
            _time = time;
            _markerNum = num;
        }
    }

    /// <summary>
    /// Fifteen levels: five stages of three sub-levels each. _markerNum stays within 1 to 5 because
    /// CreateLevel draws that many distinct letters from A to E.
    /// </summary>
    private Level[] _Levels = new Level[]
    {
        new Level(11,10,1),
        new Level(12,7,1),
        new Level(13,4,1),
        new Level(21,10,2),
        new Level(22,7,2),
        new Level(23,4,2),
        new Level(31,10,3),
        new Level(32,8,3),
        new Level(33,5,3),
        new Level(41,13,4),
        new Level(42,10,4),
        new Level(43,7,4),
        new Level(51,14,5),
        new Level(52,11,5),
        new Level(53,8,5)
    };

    public struct Record
    {
        public string rName;
        public int rScore;
        public Record(string name,int score)
        {
            rName = name;
            rScore = score;
        }
    }

    /// <summary>
    /// Kept for the component's lifetime and not cleared by RePlay, so rankings accumulate across
    /// rounds.
    /// </summary>
    private List<Record> records = new List<Record>();

    private int _source = 0;
    /// <summary>
    /// The setter also writes the PlayState/Sorce label.
    /// </summary>
    int Source { get { return _source; } set { _source = value; transform.Find("PlayState/Sorce").GetComponent<Text>().text = _source.ToString(); } }//分数

    /// <summary>
    /// Index into _Levels, not a level ID.
    /// </summary>
    private int _curLevel = 0;//当前关卡

    private StateMachine<ViewChallengerDemo> mStateMachine;
    // Use this for initialization
    void OnEnable ()
    {
        RePlay();
    }

    void OnDestroy()
    {
        mStateMachine.ChangeState(state.End);
    }

    // Update is called once per frame
    void Update ()
    {
        // The machine advances first; keys 1 to 5 then send event values 20 to 24, which
        // StatePlay.OnTarget maps to letters A to E.
        mStateMachine.Update();

        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            EventMachine.SendEvent(ChallengerEvent.ChallengerEventID_Target, 20);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            EventMachine.SendEvent(ChallengerEvent.ChallengerEventID_Target, 21);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            EventMachine.SendEvent(ChallengerEvent.ChallengerEventID_Target, 22);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            EventMachine.SendEvent(ChallengerEvent.ChallengerEventID_Target, 23);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            EventMachine.SendEvent(ChallengerEvent.ChallengerEventID_Target, 24);
        }
    }

    void RePlay()
    {
        Source = 0;
        _curLevel = 0;
        // The machine is created on the first enable only; later enables reuse it and restart from
        // Ready.
        if (mStateMachine == null)
        {
            InitilizeState();
        }
        mStateMachine.ChangeState(state.Ready);

    }

    void  InitilizeState()
    {
        mStateMachine = new StateMachine<ViewChallengerDemo>(this);
        mStateMachine.Add(state.Ready, new StateReady());
        mStateMachine.Add(state.Play, new StatePlay());
        mStateMachine.Add(state.SpeedUp, new StateSpeedUp());
        mStateMachine.Add(state.LevelUp, new StateLevelUp());
        mStateMachine.Add(state.End, new StateEnd());
        mStateMachine.SetCurrentState(state.Ready);
    }

    public void OnEnterNewRecords ()
    {
        string name = transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().text;
        Record record = new Record(name, Source);
        records.Add(record);
        // Sorts by score, descending: y minus x puts 500 before 300.
        records.Sort((x,y)=> { return y.rScore - x.rScore; });

        transform.Find("EndState/ResultPanel").gameObject.SetActive(false);

        Transform rankList = transform.Find("EndState/RankingPanel/List");
        // Child 0 stays and every later child is destroyed, then the Cell template is cloned for
        // at most the top three records.
        for(int i =1;i < rankList.childCount;i++)
        {
            Destroy(rankList.GetChild(i).gameObject);
        }

        for (int i = 0; i < records.Count && i < 3; i++)
        {
            GameObject others = Instantiate(rankList.Find("Cell").gameObject, rankList);
            others.transform.Find("Rank").GetComponent<Text>().text = (i+1).ToString();
            others.transform.Find("Name").GetComponent<Text>().text = records[i].rName;
            others.transform.Find("Score").GetComponent<Text>().text = records[i].rScore.ToString();
            others.SetActive(true);
        }

        transform.Find("EndState/RankingPanel").gameObject.SetActive(true);
    }

    private class StateReady : State<ViewChallengerDemo>
    {
        private ViewChallengerDemo _root;
        public override void Enter(ViewChallengerDemo root)
        {
            _root = root;
            root.transform.Find("ReadyState").gameObject.SetActive(true);
            root.transform.Find("PlayState").gameObject.SetActive(false);
            root.transform.Find("SpeedUpState").gameObject.SetActive(false);
            root.transform.Find("LevelUpState").gameObject.SetActive(false);
            root.transform.Find("EndState").gameObject.SetActive(false);
            _root.StartCoroutine(CountDown());
        }
        public override void Exit(ViewChallengerDemo root)
        {
            root.transform.Find("ReadyState").gameObject.SetActive(false);
        }

        IEnumerator CountDown()
        {
            yield return new WaitForSeconds(2.0f);
            _root.mStateMachine.ChangeState(state.Play);
        }
    }

    private class StatePlay : State<ViewChallengerDemo>
    {
        private ViewChallengerDemo _root;
        private float _time;
        private int _CurrTargetCount = 0;
        private int _CurrArray = 0;
        private List<Marker> _markers = new List<Marker>();
        Level _level;

        /// <summary>
        /// The same StatePlay instance serves every entry, so Enter resets the wave counter, and
        /// CreateLevel resets the timer and hit count.
        /// </summary>
        public override void Enter(ViewChallengerDemo root)
        {
            _root = root;
            root.transform.Find("PlayState").gameObject.SetActive(true);
            EventMachine.Register(ChallengerEvent.ChallengerEventID_Target, OnTarget);
            _CurrArray = 0;
            CreateLevel();
            _root.StartCoroutine(Judge());
        }
        public override void Exit(ViewChallengerDemo root)
        {
            root.transform.Find("PlayState").gameObject.SetActive(false);
            EventMachine.Unregister(ChallengerEvent.ChallengerEventID_Target, OnTarget);
        }


        /// <summary>
        /// Rebuilds a wave: reads the current level, labels it (ID 23 shows "2-3"), restores the
        /// full time, destroys every clone except the Marker template, then clones the template
        /// once per marker.
        /// </summary>
        void CreateLevel()
        {
            _level = _root._Levels[_root._curLevel];
            _root.transform.Find("PlayState/Level").GetComponent<Text>().text = (_level._levelID / 10).ToString() + "-" + (_level._levelID % 10).ToString();
            _time = _level._time;
            _CurrTargetCount = 0;
            Debug.Log(_time);

            Transform markers = _root.transform.Find("PlayState/Markers");
            for (int i = 0; i < markers.childCount; i++)
            {
                Transform tr = markers.GetChild(i);
                if (tr.name != "Marker")
                {
                    GameObject.Destroy (tr.gameObject);
                }
            }

            GameObject refObj = _root.transform.Find("PlayState/Markers/Marker").gameObject;
            // Removing each drawn letter keeps a wave's letters distinct; integer Random.Range
            // excludes its upper bound.
            List<string> target = new List<string>() { "A", "B", "C", "D", "E" };
            for (int i = 0; i < _level._markerNum; i++)
            {
                string code = target[Random.Range(0, target.Count)];
                target.Remove(code);
                _markers.Add(new Marker(code, 3));
                GameObject obj = GameObject.Instantiate(refObj, refObj.transform.parent);
                obj.transform.Find("Text").GetComponent<Text>().text = code;
                obj.SetActive(true);
            }

            _root.transform.Find("PlayState/TimeSlider").GetComponent<Slider>().maxValue = _level._time;

        }

        /// <summary>
        /// Each frame it counts the timer down, leaves after five cleared waves, starts a new wave
        /// when every marker is hit, and ends the round when time runs out.
        /// </summary>
        IEnumerator Judge()
        {
            while (true)
            {
                _time -= Time.deltaTime;
                _root.transform.Find("PlayState/TimeSlider").GetComponent<Slider>().value = _time;

                // Sub-level 3 (an ID ending in 3) goes to LevelUp; any other goes to SpeedUp.
                if(_CurrArray >= 5)
                {
                    if(_root._Levels[_root._curLevel]._levelID % 10 == 3)
                    {
                        _root.mStateMachine.ChangeState(state.LevelUp);
                    }
                    else
                    {
                        _root.mStateMachine.ChangeState(state.SpeedUp);
                    }
                    yield break;
                }

                // Example with level 11 (10 s, 1 marker): one hit makes the count 1, the wave
                // counter rises, and after a one-second pause the next wave starts with a full 10
                // seconds; the timer does not run during the pause.
                if(_CurrTargetCount >= _level._markerNum)
                {
                    _CurrArray++;
                    yield return new WaitForSeconds(1.0f);
                    CreateLevel();
                }

                if(_time <= 0)
                {
                    _root.mStateMachine.ChangeState(state.End);
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// args[0] must be an int; unknown values leave id as "NULL", which matches no marker
        /// letter. Only the first active clone with that letter is hidden and scored 100, so one
        /// key press hits at most one marker.
        /// </summary>
        void OnTarget(params object[] args)
        {
            int key = (int)args[0];
            string id = "NULL";
            switch (key)
            {
                case 20:
                    id = "A";
                    break;
                case 21:
                    id = "B";
                    break;
                case 22:
                    id = "C";
                    break;
                case 23:
                    id = "D";
                    break;
                case 24:
                    id = "E";
                    break;
            }
            Transform target = _root.transform.Find("PlayState/Markers");
            for (int i = 0; i < target.childCount; i++)
            {
                Transform tr = target.GetChild(i);
                if (tr.name != "Marker" && tr.gameObject.activeSelf && tr.Find("Text").GetComponent<Text>().text == id)
                {
                    tr.gameObject.SetActive(false);
                    _CurrTargetCount++;
                    _root.Source += 100;
                    return;
                }
            }
        }
    }

    private class StateSpeedUp : State<ViewChallengerDemo>
    {
        public override void Enter(ViewChallengerDemo root)
        {
            root.transform.Find("SpeedUpState").gameObject.SetActive(true);
            // _curLevel advances but stops at the last entry, so after level 53 the last level
            // repeats.
            if((root._curLevel+1) < root._Levels.Length)
            {
                root._curLevel++;
            }
            // After three seconds the ClockMachine callback returns to Play, whose Enter builds
            // the next level.
            Singleton<ClockMachine>.Instance.CreateClock(3.0f, () => 
            {
                root.mStateMachine.ChangeState(state.Play);
            });
        }
        public override void Exit(ViewChallengerDemo root)
        {
            root.transform.Find("SpeedUpState").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as StateSpeedUp apart from the panel shown.
    /// </summary>
    private class StateLevelUp : State<ViewChallengerDemo>
    {
        public override void Enter(ViewChallengerDemo root)
        {
            root.transform.Find("LevelUpState").gameObject.SetActive(true);
            if ((root._curLevel + 1) < root._Levels.Length)
            {
                root._curLevel++;
            }
            Singleton<ClockMachine>.Instance.CreateClock(3.0f, () =>
            {
                root.mStateMachine.ChangeState(state.Play);
            });
        }
        public override void Exit(ViewChallengerDemo root)
        {
            root.transform.Find("LevelUpState").gameObject.SetActive(false);
        }
    }

    private class StateEnd : State<ViewChallengerDemo>
    {

        public override void Enter(ViewChallengerDemo root)
        {
            // Shows the result panel with the final score and a default name that
            // OnEnterNewRecords will read.
            root.transform.Find("EndState").gameObject.SetActive(true);
            root.transform.Find("EndState/ResultPanel/Sorce").GetComponent<Text>().text = root.Source.ToString();
            root.transform.Find("EndState/ResultPanel/InputField").GetComponent<InputField>().text = "BRIREREL Player";
        }

        public override void Exit(ViewChallengerDemo root)
        {
            // Resets the panels so the next round's End opens on ResultPanel with RankingPanel
            // hidden.
            root.transform.Find("EndState").gameObject.SetActive(false);
            root.transform.Find("EndState/RankingPanel").gameObject.SetActive(false);
            root.transform.Find("EndState/ResultPanel").gameObject.SetActive(true);
        }
    }

    private enum state
    {
        Ready,
        Play,
        SpeedUp,
        LevelUp,
        End
    }

}
