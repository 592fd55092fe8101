/*
 * Singleton camera that attaches itself to a robot found by name. SearchTargetWithName polls every
 * 0.5 s for a "VirtualRobot"-tagged object named mSearchName, then reapplies Mode. Setting Mode
 * reparents and poses the camera: FPV and TPV under the target's "Gimbal/Node" at fixed local
 * poses, Fix under the target's parent, where Update turns it toward the target every frame.
 * Setting SearchName drops the current target and starts a new search.
 */
using Base.TOOL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base.CONTROL
{
    public class VirtualCamera : U3DSingleton<VirtualCamera>
    {
        [SerializeField]
        private CameraMode mMode;
        [SerializeField]
        private string mSearchName;
        Transform mTarget;

        /// <summary>
        /// Before a target is found the setter only stores the mode; the pose is applied when the
        /// search completes.
        /// </summary>
        public CameraMode Mode
        {
            set
            {
                mMode = value;
                if (mTarget == null)
                {
                    return;
                }
                switch (mMode)
                {
                    case CameraMode.FPV:
                       
                        transform.parent = mTarget.Find("Gimbal/Node");
                        transform.localRotation = Quaternion.Euler(4.5f, 0, 0);//看到的前端画面偏下。
                        transform.localPosition = new Vector3(0, 0.8f, 0.4f);
                        break;
                    case CameraMode.TPV:
                        
                        transform.parent = mTarget.Find("Gimbal/Node");
                        transform.localRotation = Quaternion.Euler(23, 0, 0);
                        transform.localPosition = new Vector3(0.83f, 3.6f, -2.9f);
                        break;
                    // No rotation is set here because Update's LookAt aims the camera at the
                    // target each frame.
                    case CameraMode.Fix:
                        
                        transform.parent = mTarget.parent;
                        transform.localPosition = new Vector3(0, 1.5f, 0);
                        break;
                    default:
                        break;
                }
            }
            get { return mMode; }
        }
        public Vector3 mOffset;
        public bool IsRenderToTexture
        {
            get
            {
                // This returns true when there is a target texture.
                return GetComponent<Camera>().targetTexture != null;
            }
            // Creates or releases the camera's existing target texture, so one must be assigned.
            set
            {
                if (value)
                {
                    GetComponent<Camera>().targetTexture.Create();
                }
                else
                {
                    GetComponent<Camera>().targetTexture.Release();
                }
            }
        }
        public string SearchName
        {
            set
            {
                mSearchName = value;
                // Setting the name clears the current target and runs a new search.
                mTarget = null;
                // A search that is already running also reads the new name, and every running
                // search ends once mTarget is set.
                StartCoroutine(SearchTargetWithName());
            }
            get
            {
                return mSearchName;
            }
        }

        void Start()
        {
            // Applies the serialized mode; this only stores it unless a target is already known.
            Mode = mMode;
            tag = "VirtualCamera";
            StartCoroutine(SearchTargetWithName());
        }

        void Update()
        {
            switch (mMode)
            {
                case CameraMode.FPV:
                    break;
                case CameraMode.TPV:
                    break;
                case CameraMode.Fix:
                    transform.LookAt(mTarget, Vector3.up);
                    break;
                default:
                    break;
            }
        }

        IEnumerator SearchTargetWithName()
        {
            while (mTarget ==null) //轮询查找
            {
                GameObject[] robots = GameObject.FindGameObjectsWithTag("VirtualRobot");
                foreach (GameObject robot in robots)
                {
                    if (robot != null)
                    {
                        // An empty or null name accepts the first tagged robot found.
                        if ((robot.name == mSearchName) || mSearchName == "" || mSearchName == null)
                        {
                            mTarget = robot.transform;
                            break;
                        }
                    }
                }
                // The wait follows every pass, including the one that finds the target.
                yield return new WaitForSeconds(0.5f);
            }
            Mode = mMode;
        }
    }
}
