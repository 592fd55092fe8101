/*
 * Single-page tutorial panel. Closing it hides its own GameObject and raises
 * TutorialEventID.CloseButtonClick, which ViewTutorial handles by popping one entry from its
 * stack.
 */
#region

using COMMON;
using UnityEngine;

#endregion

namespace Module.Tutorial.View
{
    public class TutorialViewItem : MonoBehaviour
    {
        public void OnCloseButtonClick()
        {
            #region

            // The panel is only hidden, so ViewTutorial can find it again by name and reactivate
            // it instead of spawning a copy.
            gameObject.SetActive(false);

            EventMachine.SendEvent(TutorialEventID.CloseButtonClick);

            #endregion
        }

        #region

        #endregion


        #region

        private void Start()
        {
            #region

            #endregion
        }

        // Update is called once per frame
        private void Update()
        {
            #region

            #endregion
        }

        #endregion
    }
}
