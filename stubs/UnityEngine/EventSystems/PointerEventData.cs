// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (where and how a pointer touched the screen).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Holds only pointer id, positions, delta and button; Unity's class carries many more fields.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public InputButton button { get; set; }
    }
}
