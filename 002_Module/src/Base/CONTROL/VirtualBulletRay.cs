/*
 * On Start, casts an unlimited ray built from its transform against the Target layer and calls Hit
 * on the struck object's VirtualTargetBase, if it has one.
 */
using Base.TOOL;
using UnityEngine;
using MathEx;
using UnityEngineEx;

namespace Base.CONTROL
{
    public class VirtualBulletRay : VirtualBulletBase
    {
        void Start()
        {
            RaycastHit hitInfo;
            if (transform.Ray().Raycast(out hitInfo, float.PositiveInfinity, LayerMask.GetMask("Target")))
            {
                VirtualTargetBase target = hitInfo.GetComponent<VirtualTargetBase>();
                if (target != null)
                {
                    target.Hit();
                }
            }
        }
    }
}
