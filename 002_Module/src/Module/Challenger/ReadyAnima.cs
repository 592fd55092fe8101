/*
 * Animation event handlers: when the intro clip ends, Start plays, and when Start ends,
 * ReadyAnimaEnd is sent.
 */
using COMMON;
using UnityEngine;

namespace Module.Challenger {
    public class ReadyAnima : MonoBehaviour
    {
        public void OnInitAnimaEnd()
        {
            GetComponent<Animator>().Play("Start");
        }
        public void OnStartAnimaEnd()
        {
            EventMachine.SendEvent(ChallengerEventID.ReadyAnimaEnd);
        }

    }
}
