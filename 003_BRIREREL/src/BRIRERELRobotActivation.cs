using System;
using BRIREREL.Activation;

namespace BRIREREL
{
    /// <summary>
    /// The robot's activation as the app sees it: the robot asks, the request goes to the activation service,
    /// and the service's result goes back to the robot, which reports whether it took it.
    /// </summary>
    public class BRIRERELRobotActivation
    {
        private readonly BRIRERELRobotActivationHandler mHandler = new BRIRERELRobotActivationHandler();

        /// <summary>
        /// Raised with the robot's serial number when it asks to be activated.
        /// </summary>
        public event Action<string> OnRecvRobotActivateRequest
        {
            add { mHandler.OnRecvRobotActivationRequest += value; }
            remove { mHandler.OnRecvRobotActivationRequest -= value; }
        }

        public string SerialNumber
        {
            get { return mHandler.GetSerialNumber(); }
        }

        public RMActivationErrorCode errorCode
        {
            get { return mHandler.errorCode; }
        }

        public bool isServerActivateCompleted
        {
            get { return mHandler.isServerActivateCompleted; }
        }

        public bool isRobotActivateCompleted
        {
            get { return mHandler.isRobotActivateCompleted; }
        }

        public void StartServerActivate()
        {
            mHandler.StartServerActivate();
        }

        public void StartRobotActivate()
        {
            mHandler.StartRobotActivate();
        }

        public void CancelRobotActivate()
        {
            mHandler.CancelRobotActivate();
        }

        public bool GetBackgroundActivateEnabled()
        {
            return mHandler.GetBackgroundActivateEnabled();
        }

        public void Destroy()
        {
            mHandler.Destroy();
        }
    }
}
