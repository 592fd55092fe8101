/*
 * Shows one resident toast after the first logged exception, using Unity's threaded log callback,
 * which is attached in Start and removed in OnDestroy.
 */
using System;
using BRIREREL.Foundations;
using UnityEngine;

namespace COMMON
{
    public class CatchException : MonoBehaviour
    {
        private bool _IsShowException = false;//是否弹出过异常，防止无限弹窗

        private void Start()
        {
            Application.logMessageReceivedThreaded += LogCallback;
        }

        private void OnDestroy()
        {
            Application.logMessageReceivedThreaded -= LogCallback;
        }

        private void LogCallback(string condition,string stackTrace,LogType type)
        {
            if (type == LogType.Exception && !_IsShowException)
            {
                // The toast is shown from a counter created with 1 rather than inside the
                // callback, and the flag then blocks any further toasts.
                Singleton<CounterMachine>.Instance.CreateCounter(1,() =>
                {
                    Toast.MakeResidentMessage("APP_Exception_Info");
                });
                _IsShowException = true;
            }
        }
    }
}
