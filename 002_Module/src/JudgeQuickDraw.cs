/*
 * Keeps a score mirrored into the PlayState/Score text and defines a three-state round on a
 * StateMachine: Ready waits two seconds and then moves to Play, and End shows the EndState panel
 * with the score. OnEnable resets the score; the machine itself is built only in InitilizeState.
 */
using BRIREREL.Foundations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JudgeQuickDraw : MonoBehaviour
{
    public struct Marker
    {
        public int Id;
        public Marker(int id)
        {
            Id = id;
        }
    }

    private int _score = 0;
    /// <summary>
    /// Setting Score also rewrites the PlayState/Score label, so resetting it in RePlay refreshes
    /// the display.
    /// </summary>
    int Score { get { return _score; }
        set { _score = value; transform.Find("PlayState/Score").GetComponent<Text>().text = _score.ToString(); } }

    private StateMachine<JudgeQuickDraw> mStateMachine;
	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    void OnEnable()
    {
        RePlay();
    }

    void RePlay()
    {
        Score = 0;

    }

    void OnDestroy()
    {
    }

    void InitilizeState()
    {
        // Each state is registered once under its enum key, and Ready is made current.
        mStateMachine = new StateMachine<JudgeQuickDraw>(this);
        mStateMachine.Add(state.Ready, new StateReady());
        mStateMachine.Add(state.Play, new StatePlay());
        mStateMachine.Add(state.End, new StateEnd());
        mStateMachine.SetCurrentState(state.Ready);
    }

    private enum state
    {
        Ready,
        Play,
        End
    }

    private class StateReady : State<JudgeQuickDraw>
    {
        private JudgeQuickDraw _root;
        public override void Enter(JudgeQuickDraw root)
        {
            // Kept so the parameterless coroutine can reach the state machine.
            _root = root;
            _root.StartCoroutine(CountDown());
        }
        public override void Exit(JudgeQuickDraw root)
        {
            base.Exit(root);
        }

        IEnumerator CountDown()
        {
            yield return new WaitForSeconds(2.0f);
            _root.mStateMachine.ChangeState(state.Play);
        }
    }

    private class StatePlay : State<JudgeQuickDraw>
    {

    }

    private class StateEnd : State<JudgeQuickDraw>
    {
        private JudgeQuickDraw _root;
        public override void Enter(JudgeQuickDraw root)
        {
            // Shows the end panel and copies the score into its EndState/Sorce label; Exit hides
            // the panel again.
            root.transform.Find("EndState").gameObject.SetActive(true);
            root.transform.Find("EndState/Sorce").GetComponent<Text>().text = root.Score.ToString();
        }

        public override void Exit(JudgeQuickDraw root)
        {
            root.transform.Find("EndState").gameObject.SetActive(false);
        }
    }
}
