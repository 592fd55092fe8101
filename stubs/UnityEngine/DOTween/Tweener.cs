// Stand-in for DOTween's DG.Tweening.Tweener (a tween that moves one value from a start to an end value).
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
    }
}
