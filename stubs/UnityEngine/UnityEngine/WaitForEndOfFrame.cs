// Stand-in for UnityEngine.WaitForEndOfFrame (coroutine resumes at the end of the current frame).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
