using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace COMMON
{
    /// <summary>
    /// A slider that springs back to its middle: while it is pressed, Delta is its deflection from
    /// -1 (minValue) to 1 (maxValue). Keyboard control can hold the handle at an end instead.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class ControlSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// While true, the handle returns to the middle when the slider is not pressed; the
        /// keyboard clears it for the frames it holds the handle.
        /// </summary>
        public bool isNeedUpdateHandlePosition = true;

        /// <summary>
        /// Shown while the robot reports the move at its limit.
        /// </summary>
        [SerializeField]
        private GameObject mLimitedImage;

        private Slider mSlider;

        public bool IsTouch { get; private set; }

        public float Delta
        {
            get
            {
                Slider slider = GetSlider();
                float middle = (slider.minValue + slider.maxValue) / 2;
                float half = (slider.maxValue - slider.minValue) / 2;
                return half > 0 ? (slider.value - middle) / half : 0;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsTouch = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsTouch = false;
        }

        /// <summary>
        /// Puts the handle at the max end (true) or the min end (false).
        /// </summary>
        public void SetHandleTransformPostion(bool isMax)
        {
            Slider slider = GetSlider();
            slider.value = isMax ? slider.maxValue : slider.minValue;
        }

        public void SetLimitedStatus(bool isLimited)
        {
            mLimitedImage.SetActive(isLimited);
        }

        /// <summary>
        /// While the keyboard drives the slider, touch does not.
        /// </summary>
        public void SetPCControlFlag(bool isPCControl)
        {
            GetSlider().interactable = !isPCControl;
        }

        private void LateUpdate()
        {
            if (isNeedUpdateHandlePosition && !IsTouch)
            {
                Slider slider = GetSlider();
                slider.value = (slider.minValue + slider.maxValue) / 2;
            }
        }

        private Slider GetSlider()
        {
            if (mSlider == null)
            {
                mSlider = GetComponent<Slider>();
            }
            return mSlider;
        }
    }
}
