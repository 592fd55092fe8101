// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (places its children in a grid of cells).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
