/*
 * Multi-page tutorial panel that steps through the items array one page at a time. Start hooks
 * each item's Button to OnItemButtonClick and leaves only the first page visible. Each click hides
 * the current page and shows the next one, and a click on the last page closes the panel. Closing
 * raises the same close event as single-page panels, so ViewTutorial pops its stack either way.
 */
#region

using COMMON;
using UI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Module.Tutorial.View
{
    public class TutorialViewMultiItems : MonoBehaviour
    {
        /// <summary>
        /// Pages in display order. Start calls GetComponent&lt;Button&gt;() on every entry, and
        /// OnCloseButtonClick shows items[0].
        /// </summary>
        public Transform[] items;

        #region

        private void OnItemButtonClick()
        {
            items[currentIndex].gameObject.SetActive(false);
            // With 3 items, clicks on pages 0 and 1 move to pages 1 and 2. The click on page 2
            // fails this test and closes the panel.
            if (currentIndex < items.Length - 1)
            {
                items[currentIndex + 1].gameObject.SetActive(true);
                currentIndex++; // 递增
            }
            else
            {
                OnCloseButtonClick();
            }
        }

        private void OnCloseButtonClick()
        {
            #region

            // Hidden, not destroyed. currentIndex is reset and the first page shown again, so
            // reopening starts from the beginning.
            currentIndex = 0;
            items[0].gameObject.SetActive(true);
            gameObject.SetActive(false);

            EventMachine.SendEvent(TutorialEventID.CloseButtonClick);

            #endregion
        }

        #endregion


        #region

        /// <summary>
        /// Index of the visible page. OnItemButtonClick keeps it within 0..items.Length-1, and
        /// OnCloseButtonClick resets it to 0.
        /// </summary>
        private int currentIndex; // 当前的索引

        private void Start()
        {
            #region

            for (var i = 0; i < items.Length; i++)
            {
                items[i].GetComponent<Button>().onClick.AddListener(OnItemButtonClick);
                if (i == 0)
                    items[i].gameObject.SetActive(true);
                else
                    items[i].gameObject.SetActive(false);
            }

            #endregion
        }

        // Update is called once per frame
        private void Update()
        {

        }

        #endregion
    }
}
