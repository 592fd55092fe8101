/*
 * Button handlers for a pause panel, each playing an Animator state and hiding the panel after a
 * short ClockMachine delay. Starting a recording closes the panel and shows the sibling stop
 * button. It then sends the record event with true and resets the button's timer text to 00:00.
 */
using COMMON;
using BRIREREL.Foundations;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Module.Battle.View
{
    public class UIPausePanel : MonoBehaviour
    {
        public void OnTakePhoto()
        {
            var animator = GetComponent<Animator>();
            animator.Play("TakePhoto");

            // Hiding is delayed 0.34 s so that the TakePhoto state runs first.
            Singleton<ClockMachine>.Instance.CreateClock(0.34f, () => {
                gameObject.SetActive(false);
            });
            Debuger.Log("log_ver1.0", "----photo button click");
        }
        public void OnStartRecordVideo()
        {
            OnExit();
            transform.parent.Find("StopRecordButton").gameObject.SetActive(true);
            EventMachine.SendEvent(CommonEventID.Event_RobotRecordVideo, true);
            transform.parent.Find("StopRecordButton/RecordTimeText").GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}", 0, 0);
        }

        public void OnExit()
        {
            var animator = GetComponent<Animator>();
            animator.Play("Exit");
            Singleton<ClockMachine>.Instance.CreateClock(0.30f, () => {
                gameObject.SetActive(false);
            });
        }
    }
}
