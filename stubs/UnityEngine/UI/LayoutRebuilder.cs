// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder (recomputes layouts; nothing is laid out in the stand-in).
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
