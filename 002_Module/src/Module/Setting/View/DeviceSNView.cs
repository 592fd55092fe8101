/*
 * Unity component that, in Awake, fetches the real or simulated controller according to
 * GlobeValue.IsSimulator and keeps the reference without calling it.
 */
using UnityEngine;
using UnityEngine.UI;
using LOGIC;
using BRIREREL;
using COMMON;
using Base.CONTROL;

namespace Module.Setting.View
{
    public class DeviceSNView : MonoBehaviour
    {
        private IControl mControl = null;

        void Awake()
        {
            mControl = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
        }

        void OnDestroy()
        {
        }
    }
}
