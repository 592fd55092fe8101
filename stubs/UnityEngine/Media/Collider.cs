// Stand-in for Unity's UnityEngine.Collider (a shape for collisions; no physics runs, it only keeps its enabled flag).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
