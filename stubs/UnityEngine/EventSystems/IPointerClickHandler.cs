// Stand-in for Unity's UnityEngine.EventSystems.IPointerClickHandler (called when a press and release on the same object).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
