/*
 * Runs a five-marker shooting round as a Ready → Play → End state machine that is rebuilt each
 * time the component is enabled. Ready waits two seconds. Play enables vision detection and
 * IrShootMarker and builds markers labelled 1 to 5. While a coroutine adds up elapsed time,
 * ShotTarget events with IDs 11 to 15 hide the matching marker. End shows the accumulated time
 * once every marker is hit.
 */
using BRIREREL.Foundations;
using Base.CONTROL;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Module.Challenger
{
    public class JudgeRide : MonoBehaviour
    {
        enum state
        {
            Ready,
            Play,
            End
        };

        int _score;
        int _targetNum;
        int _hitNum;
        /// <summary>
        /// Added up by Judge during Play and shown unformatted by End.
        /// </summary>
        float _time;

        StateMachine<JudgeRide> mStateMachine;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnEnable()
        {
            // Each enable resets the score display and builds a fresh state machine starting in
            // Ready.
            RePlay();
            InitilizeState();
        }

        void RePlay()
        {
            Score = 0;
        }
        void OnDestroy()
        {

        }

        int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
                // The setter also refreshes the PlayState/Score text.
                transform.Find("PlayState/Score").GetComponent<Text>().text = _score.ToString();
            }
        }
        void InitilizeState()
        {
            mStateMachine = new StateMachine<JudgeRide>(this);
            mStateMachine.Add(state.Ready, new StateReady());
            mStateMachine.Add(state.Play, new StatePlay());
            mStateMachine.Add(state.End, new StateEnd());

            mStateMachine.SetCurrentState(state.Ready);

        }

        public struct Marker
        {
            public string Id;
            public Marker(string id)
            {
                Id = id;
            }
        }

        struct Level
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

        class StateReady : State<JudgeRide>
        {
            JudgeRide _root;
            public override void Enter(JudgeRide root)
            {
                _root = root;
                // Ready lasts a fixed 2 s, timed by a coroutine running on the owning component.
                _root.StartCoroutine(CountDown());
            }
            public override void Exit(JudgeRide root)
            {
                base.Exit(root);
            }

            IEnumerator CountDown()
            {
                yield return new WaitForSeconds(2.0f);
                _root.mStateMachine.ChangeState(state.Play);
            }
        }

        class StatePlay : State<JudgeRide>
        {
            JudgeRide _root;
            int _CurrTargetCount;
            int _CurrArray;
            List<Marker> _markers = new List<Marker>();

            Level _level;
            public override void Enter(JudgeRide root)
            {
                _root = root;
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(true);
                root.transform.parent.Find("IrShootMarker").gameObject.SetActive(true);
                if (!root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Play();
                }
                root.transform.Find("PlayState").gameObject.SetActive(true);
                COMMON.EventMachine.Register(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);
                _CurrArray = 0;

                // CreateLevel must run before Judge so that _targetNum is set before Judge's loop
                // checks it.
                CreateLevel();
                root.StartCoroutine(Judge());
            }

            public override void Exit(JudgeRide root)
            {
                root.transform.Find("PlayState").gameObject.SetActive(false);
                root.transform.parent.Find("VisionDetection").gameObject.SetActive(false);
                root.transform.parent.Find("IrShootMarker").gameObject.SetActive(false);

                COMMON.EventMachine.Unregister(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, OnTarget);

                // Stops Judge and any other coroutine running on the component.
                root.StopAllCoroutines();
            }
            void CreateLevel()
            {
                // Clear Past
                Transform markerParent = _root.transform.Find("PlayState/Markers");
                // Destroys every child except the template named "Marker".
                for (int i = 0; i < markerParent.childCount; i++)
                {
                    Transform t = markerParent.GetChild(i);
                    if (t.name != "Marker") GameObject.Destroy(t.gameObject);
                }

                // Create Markers
                GameObject markRoot;
                markRoot = _root.transform.Find("PlayState/Markers/Marker").gameObject;
                List<string> markerID = new List<string>() { "1", "2", "3", "4", "5" };
                for (int i = 0; i < 5; i++)
                {
                    string idd = markerID[i];
                    _markers.Add(new Marker(idd));
                    GameObject o = GameObject.Instantiate(markRoot, markRoot.transform.parent);
                    o.transform.Find("Text").GetComponent<Text>().text = idd;
                    o.SetActive(true);
                }
                _root._hitNum = 0;
                // Taken from _markers.Count, which is 5 after the first call on a fresh StatePlay.
                _root._targetNum = _markers.Count;
            }

            IEnumerator Judge()
            {
                // The loop ends once hits reach the target; until then each frame adds scaled
                // frame time to _time.
                while (_root._hitNum < _root._targetNum)
                {
                    _root._time += Time.deltaTime;
                    yield return null;
                }
                _root.mStateMachine.ChangeState(state.End);
            }
            void OnTarget(params object[] args)
            {
                int id = (int)args[0];
                string cID = "NULL";
                // IDs 11–15 map to labels "1"–"5"; any other ID keeps "NULL", which matches no
                // label.
                switch (id)
                {
                    case 11:
                        cID = "1";
                        break;
                    case 12:
                        cID = "2";
                        break;
                    case 13:
                        cID = "3";
                        break;
                    case 14:
                        cID = "4";
                        break;
                    case 15:
                        cID = "5";
                        break;
                }

                var markRoot = _root.transform.Find("PlayState/Markers");
                for (int i = 0; i < markRoot.childCount; i++)
                {
                    Transform t = markRoot.GetChild(i);
                    // Hit markers are deactivated, so skipping inactive ones keeps a marker from
                    // counting twice.
                    if (t.name == "Marker" || !t.gameObject.activeSelf) continue;
                    if (t.Find("Text").GetComponent<Text>().text == cID)
                    {
                        t.gameObject.SetActive(false);
                        _root._hitNum++;
                        return;
                    }
                }
            }

        }


        class StateEnd : State<JudgeRide>
        {
            JudgeRide _root;
            public override void Enter(JudgeRide root)
            {
                if (root.GetComponent<AudioSource>().isPlaying)
                {
                    root.GetComponent<AudioSource>().Stop();
                }

                root.transform.Find("EndState").gameObject.SetActive(true);
                // Shows the float with default formatting, for example 12.3456.
                root.transform.Find("EndState/Sorce").GetComponent<Text>().text = root._time.ToString();
            }
            public override void Exit(JudgeRide root)
            {
                root.transform.Find("EndState").gameObject.SetActive(false);
            }

        }

    }
}
