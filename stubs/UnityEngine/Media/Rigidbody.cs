// Stand-in for Unity's UnityEngine.Rigidbody (a body physics would move; no physics runs, so forces move nothing).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }
}
