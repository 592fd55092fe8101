/*
 * Detaches the assigned camera from this hierarchy at start, and destroys it with this object
 * because it is no longer a child.
 */
using UnityEngine;
using BRIREREL;
using UnityStandardAssets.ImageEffects;

public class RobotShow : MonoBehaviour
{
    [SerializeField]
    private Transform mCamera;

    // Start is called before the first frame update
    void Start()
    {
        if (mCamera != null)
        {
            mCamera.transform.parent = null;
            // Resets scale, since the camera is now a root object.
            mCamera.transform.localScale = Vector3.one;
        }

    }

    private void OnDestroy()
    {
        if (mCamera != null)
        {
            Destroy(mCamera.gameObject);
        }
    }
}
