/*
 * Cycles a counter through 0, 1, 2, 3 and back to 0 on each call, and assigns it, cast to
 * CameraMode, to the shared VirtualCamera instance's Mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BRIREREL;
using Base.TOOL;

namespace Base.CONTROL
{
    public class UISimulator : MonoBehaviour
    {
        int camMode = 0;

        public void OnSwitchCamera()
        {
            camMode = camMode > 2 ? 0 : camMode + 1;
            U3DSingleton<VirtualCamera>.Instance.Mode = (CameraMode)camMode;
        }
    }
}
