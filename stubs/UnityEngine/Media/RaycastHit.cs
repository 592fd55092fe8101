// Stand-in for Unity's UnityEngine.RaycastHit (what a raycast hit; the stand-in has no colliders, so it stays empty).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }
}
