using UnityEngine;

namespace MathEx
{
    public static class RayExtensions
    {
        /// <summary>
        /// The ray from the transform's world position along its forward axis.
        /// </summary>
        public static Ray Ray(this Transform transform)
        {
            return new Ray(transform.position, transform.forward);
        }

        public static bool Raycast(this Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Physics.Raycast(ray, out hitInfo, maxDistance, layerMask);
        }
    }
}
