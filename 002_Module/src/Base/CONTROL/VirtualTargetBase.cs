using UnityEngine;

namespace Base.CONTROL
{
    /// <summary>
    /// A target on the "Target" layer that a ray bullet can strike; each kind of target decides
    /// what a hit does.
    /// </summary>
    public abstract class VirtualTargetBase : MonoBehaviour
    {
        public abstract void Hit();
    }
}
