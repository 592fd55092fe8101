// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (a graphic that masks can clip).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
