/*
 * Empty MonoBehaviour base that VirtualBulletRay derives from.
 */
using Base.TOOL;
using UnityEngine;

namespace Base.CONTROL
{
    public class VirtualBulletBase : MonoBehaviour
    {
    }
}
