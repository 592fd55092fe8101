// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (data of an event sent by the event system).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
