// Stand-in for UnityEngine.AnimationCurve: the curves set in the editor are not written, so a curve has no keys and evaluates to 0 as an empty Unity curve does.
namespace UnityEngine
{
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return 0f;
        }
    }
}
