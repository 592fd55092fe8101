// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup (a layout group placing its children in a row or column).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
