// Stand-in for DOTween's DG.Tweening.Core.DOGetter/DOSetter (how DOTween.To reads and writes the value it moves).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
