// Stand-in for Unity's UnityEngine.Rendering.GraphicsTier (the quality tier of the graphics settings).
namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2,
    }
}
