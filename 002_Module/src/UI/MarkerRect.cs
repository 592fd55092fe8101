using UnityEngine;

namespace UI
{
    /// <summary>
    /// A rectangle drawn over the camera picture around a vision marker.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class MarkerRect : MonoBehaviour
    {
        /// <summary>
        /// Position (of the centre, from the picture's centre) and size are fractions of the
        /// picture, whose size on screen is fpvSize.
        /// </summary>
        public void SetPose(Vector2 position, Vector2 size, Vector2 fpvSize)
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition = position * fpvSize;
            rect.sizeDelta = size * fpvSize;
        }
    }
}
