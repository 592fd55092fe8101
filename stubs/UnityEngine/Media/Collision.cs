// Stand-in for Unity's UnityEngine.Collision (what OnCollisionEnter receives: contact points and relative velocity).
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];

        public Vector3 relativeVelocity { get; internal set; }
    }
}
