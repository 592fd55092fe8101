// Stand-in for Unity's UnityEngine.Graphics (only the graphics tier setting is used).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        public static GraphicsTier activeTier { get; set; } = GraphicsTier.Tier3;
    }
}
