/*
 * Lets a Transform switch its GameObject on or off directly.
 */
using UnityEngine;

namespace UnityEngineEx
{
    public static class TransformExtensions
    {
        public static void SetActive(this Transform transform, bool value)
        {
            transform.gameObject.SetActive(value);
        }
    }
}
