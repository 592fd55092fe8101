// Stand-in for the LoopScrollRect plug-in's UnityEngine.UI.LoopVerticalScrollRect (a LoopScrollRect that scrolls up and down).
namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : LoopScrollRect
    {
    }
}
