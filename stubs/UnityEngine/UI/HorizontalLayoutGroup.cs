// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup (places its children in a row).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
