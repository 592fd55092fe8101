/*
 * Marks an armor plate on a virtual robot. Start finds the IVirtualRobot on this object or its
 * nearest ancestor. On each collision it casts a ray from the first contact point against the
 * incoming motion, takes the root of whatever it hits, and reports plate ID, impact speed and the
 * shooter's RoleID to ArmorBeHited, using -1 when no robot is found.
 */
using UnityEngine;
using Debuger = BRIREREL.Foundations.Debuger;

namespace Base.CONTROL
{
    public class VirtualArmor : MonoBehaviour
    {
        public int ID;
        IVirtualRobot mRobot;
        void Start()
        {
            mRobot = GetComponent<IVirtualRobot>();
            Transform parent = transform;
            while (mRobot == null)
            {
                parent = parent.parent;
                mRobot = parent.GetComponent<IVirtualRobot>();
                if(mRobot != null)
                {
                    break;
                }
            }
            if(mRobot == null)
            {
                Debug.Log("Armor is not Equipment in Robot!");
            }
        }
        private void OnCollisionEnter(Collision collision)
        {
            if (mRobot == null)
                return;
            
            ContactPoint point = collision.contacts[0];
            // relativeVelocity is negated so the ray points back the way the other body came from.
            Vector3 direction = -collision.relativeVelocity.normalized;
            int hit = -1;
            RaycastHit hitInfo;
            if(Physics.Raycast(point.point, direction * 10, out hitInfo))
            {
                Transform parent = hitInfo.transform;
                while(parent.parent != null)
                {
                    parent = parent.parent;
                }
                IVirtualRobot robot = parent.GetComponent<IVirtualRobot>();
                if (robot != null)
                {
                    Debuger.Log("log_ver1.0","Be Hited By Robot : " + robot.RoleID);
                    hit = robot.RoleID;
                }
            }
            // Impact speed is truncated to int, so 7.9 is reported as 7.
            mRobot.ArmorBeHited(ID, (int)collision.relativeVelocity.magnitude, hit);
        }
    }
}
