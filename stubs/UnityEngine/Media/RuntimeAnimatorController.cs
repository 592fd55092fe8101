// Stand-in for Unity's UnityEngine.RuntimeAnimatorController (an animator controller asset; its states are not written).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
