// Stand-in for Unity's UnityEngine.EventSystems.IPointerDownHandler (called when a pointer presses on the object).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
