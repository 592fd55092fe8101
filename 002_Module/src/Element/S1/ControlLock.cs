/*
 * Hides its object while a count of lock requests is above zero, and shows it when the count falls
 * back to zero. Each Event_RobotLockControl event adds one for true and takes one away for false,
 * never going below zero. A disable at count zero stores -1, and OnEnable turns that back into 0.
 */
using UnityEngine;
using BRIREREL;
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;

namespace Element.S1
{
    public class ControlLock : MonoBehaviour
    {
        private int _Count;

        private void Awake()
        {
            EventMachine.Register(COMMON.CommonEventID.Event_RobotLockControl, OnLockControl);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(COMMON.CommonEventID.Event_RobotLockControl, OnLockControl);
        }

        private void OnEnable()
        {
            if (_Count == -1)
            {
                _Count = 0;
            }
            if (_Count != 0)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            if (_Count == 0)
            {
                _Count = -1;
            }
        }

        private void OnLockControl(params object[] args)
        {
            // While the count is -1 events are ignored, so lock changes made while the object was
            // disabled in an unlocked state are not counted.
            if (_Count == -1) { return; }

            _Count += (bool)args[0] ? 1 : -1;
            _Count = Mathf.Max(0, _Count);


            gameObject.SetActive(_Count != 0 ? false : true);
        }
    }
}
