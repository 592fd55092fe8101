// Stand-in for DOTween's DG.Tweening.Ease (the easing curves the project's tweens use).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        OutCubic,
    }
}
