// Stand-in for DOTween's DG.Tweening.TweenCallback (a callback a tween calls at a moment of its run).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
