// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup (places its children in a column).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
