using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace COMMON
{
    /// <summary>
    /// Steps through a list of options with a previous and a next button; "Text" shows the
    /// current one. Callers may set mCurrSelect and the text themselves; a step reports through
    /// onValueChanged.
    /// </summary>
    public class ButtonSelect : MonoBehaviour
    {
        public int mCurrSelect;

        [SerializeField]
        private List<string> mSelectList = new List<string>();

        [SerializeField]
        private Button mPreviousButton;

        [SerializeField]
        private Button mNextButton;

        public UnityEvent onValueChanged = new UnityEvent();

        /// <summary>
        /// The option shown.
        /// </summary>
        public string Select
        {
            get { return transform.Find("Text").GetComponent<Text>().text; }
        }

        private void Awake()
        {
            mPreviousButton.onClick.AddListener(() => Step(-1));
            mNextButton.onClick.AddListener(() => Step(1));
        }

        private void Step(int step)
        {
            int select = Mathf.Clamp(mCurrSelect + step, 0, mSelectList.Count - 1);
            if (select == mCurrSelect || select < 0)
            {
                return;
            }
            mCurrSelect = select;
            transform.Find("Text").GetComponent<Text>().text = mSelectList[mCurrSelect];
            onValueChanged.Invoke();
        }
    }
}
