// Stand-in for DOTween's DG.Tweening.RotateMode (shortest turn, or a turn through the whole given angle).
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }
}
