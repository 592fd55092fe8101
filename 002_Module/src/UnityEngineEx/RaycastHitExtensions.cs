using UnityEngine;

namespace UnityEngineEx
{
    public static class RaycastHitExtensions
    {
        /// <summary>
        /// The component of type T on the object whose collider was hit; null when nothing was hit.
        /// </summary>
        public static T GetComponent<T>(this RaycastHit hit)
        {
            if (hit.collider == null)
            {
                return default(T);
            }
            return hit.collider.GetComponent<T>();
        }
    }
}
