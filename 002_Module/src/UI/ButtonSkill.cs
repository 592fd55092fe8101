/*
 * Skill button that shows a cooldown as a fill and a seconds label. Setting Clock from zero to a
 * positive time records it as the full cooldown and starts SkillCDBack, which counts it down each
 * frame. The waiting flag is kept in the image's raycastTarget, so the button stops receiving
 * pointer hits while cooling. OnDisable cancels a running countdown for Clock-type buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ButtonSkill : MonoBehaviour
    {
        /// <summary>
        /// 类型
        /// </summary>
        public enum SkillButtonType
        {
            /// <summary>
            /// 默认的，只用于键盘按下
            /// </summary>
            Default,
            /// <summary>
            /// 倒计时
            /// </summary>
            Clock,
            /// <summary>
            /// 开关
            /// </summary>
            Switch,
        }
        public KeyCode mKey;
        public int mSkillID = 0;
        private Selectable mButton;
        private Text mText;
        public SkillButtonType mType;

        private float mCD = 0;
        private float mClock = 0;
        private Coroutine mCDCoroutine;

        public float Clock
        {
            get { return mClock; }
            set
            {
                // The full duration is captured only while the clock is idle. Setting Clock again
                // mid-countdown changes the time left but not the fill's denominator, and it
                // starts no second coroutine.
                if (mClock == 0)
                    mCD = value;
                if(mClock==0 && value!=0)
                    mCDCoroutine = StartCoroutine(SkillCDBack());
                mClock = value;
                IsWait = !(value == 0);
            }
        }

        private bool IsWait
        {
            get { return !mButton.image.raycastTarget; }
            set { mButton.image.raycastTarget = !value; }
        }

        private void Awake()
        {
            mButton = GetComponent<Selectable>();
            mText = mButton.GetComponentInChildren<Text>();
        }

        private void OnDisable()
        {
            if (mType == SkillButtonType.Clock)
            {
                if (!IsWait) return;
                if (mCDCoroutine != null)
                    StopCoroutine(mCDCoroutine);
                mClock = 0;
                IsWait = false;
                mButton.image.fillAmount = 1;
                mText.text = "";
            }
        }

        private IEnumerator SkillCDBack()
        {
            yield return new WaitForSeconds(0.1f);
            IsWait = true;
            while (IsWait)
            {
                mButton.image.fillAmount = 1 - mClock / mCD;
                // Rounds up for display: 2.3 seconds left shows "3s".
                mText.text = ((int)mClock + 1).ToString() + "s";
                yield return null;
                // The 0.99 factor makes the countdown run slightly slower than real time.
                mClock -= Time.deltaTime * 0.99f;
                IsWait = mClock > 0;
            }
            mClock = 0;
            mButton.image.fillAmount = 1;
            mText.text = "";
        }
    }
}
