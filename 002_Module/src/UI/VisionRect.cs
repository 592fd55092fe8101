using UnityEngine;

namespace UI
{
    /// <summary>
    /// What a vision rectangle outlines; its child of that name is the outline shown.
    /// </summary>
    public enum VisionDrawType
    {
        HeadAndShoulder
    }

    /// <summary>
    /// A rectangle drawn over the camera picture around something the robot's vision found.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class VisionRect : MonoBehaviour
    {
        /// <summary>
        /// Position (of the centre) and size are in pixels of a frame of frameSize, which is
        /// stretched over the parent's rectangle.
        /// </summary>
        public void SetPose(Vector2 position, Vector2 size, VisionDrawType type, Vector2 frameSize)
        {
            RectTransform rect = GetComponent<RectTransform>();
            Vector2 parentSize = ((RectTransform)rect.parent).rect.size;
            Vector2 scale = new Vector2(parentSize.x / frameSize.x, parentSize.y / frameSize.y);
            rect.anchoredPosition = position * scale;
            rect.sizeDelta = size * scale;
            transform.Find(type.ToString()).gameObject.SetActive(true);
        }
    }
}
