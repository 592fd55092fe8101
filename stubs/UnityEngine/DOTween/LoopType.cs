// Stand-in for DOTween's DG.Tweening.LoopType (how a looping tween starts its next loop).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo,
    }
}
