/*
 * Shows a status message on the attached Text with a typewriter reveal, coloured by whether the
 * message contains "Warning" or "Error". ShowInfo stores the target string and sets the colour. If
 * the object is active, it then starts a coroutine that waits out the given delay and reveals the
 * string a few characters at a time until it matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LOGIC;
using BRIREREL;
using COMMON;

namespace Module.Setting.View
{
    public class DeviceStateInfo : MonoBehaviour
    {
        [SerializeField] private string mInfo;
        [SerializeField] private Color  mColor1;
        [SerializeField] private Color  mColor2;
        [SerializeField] private Color  mColor3;

        private Text mText;

        /// <summary>
        /// Caches the Text component on first access.
        /// </summary>
        private Text text
        {
            get
            {
                if (mText == null)
                {
                    mText = GetComponent<Text>();
                }

                return mText;
            }
        }

        void Awake()
        {
            text.text = "";
        }

        public void ShowInfo(string str, float clock = 0)
        {
            mInfo = str;
            // "Warning" is checked first, so a string containing both words gets mColor2; matching
            // is case-sensitive and anything else gets mColor1.
            if (str.Contains("Warning"))
            {
                text.color = mColor2;
            }
            else if (str.Contains("Error"))
            {
                text.color = mColor3;
            }
            else
            {
                text.color = mColor1;
            }

            // Unity can start coroutines only on active objects; when inactive, mInfo and the
            // colour still change but the text is not revealed.
            if (gameObject.activeSelf)
            {
                StartCoroutine(Checklist(clock) );
            }
        }

        private IEnumerator Checklist(float clock)
        {
            // The delay is counted down by frame time while each pass yields 0.1 s, so the wait
            // only roughly equals clock seconds.
            while (clock>0)
            {
                clock -= Time.deltaTime;
                yield return new WaitForSeconds(0.1f);
            }
            
            int index = 0;
            float timeCounter = 0.0f;
            while (text.text != mInfo)
            {
                yield return new WaitForSeconds(0.025f);
                // With a deltaTime of 0.02, each pass adds 1.4, so after 10 passes the first 14
                // characters show; Min caps index at the length, which ends the loop.
                timeCounter += Time.deltaTime * 70;
                index = Mathf.Min(mInfo.Length, (int) timeCounter);
                text.text = mInfo.Substring(0, index);
            }
        }
    }
}
