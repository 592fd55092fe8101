// Stand-in for Unity's UnityEngine.EventSystems.IEventSystemHandler (marker of every UI event handler).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
