// Stand-in for Unity's UnityEngine.EventSystems.IDragHandler (called when the pointer moves while dragging the object).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
