using UnityEngine;

namespace UI
{
    /// <summary>
    /// A rectangle drawn around a vision marker the robot sees, with that marker's ID.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class VisionRectMarker : MonoBehaviour
    {
        public int MarkerID { get; set; }
    }
}
