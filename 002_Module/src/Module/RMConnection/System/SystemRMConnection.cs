using Base.CONTROL;
using BRIREREL;
using COMMON;
using LOGIC;

namespace Module.RMConnection.System
{
    /// <summary>
    /// Runs for the whole session: passes every report of the robot link's connection state on as
    /// Event_RobotIsConnect (true when connected), which the systems and screens wait for.
    /// </summary>
    public class SystemRMConnection : ISystem
    {
        private IControl mController;

        public void start()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnection, this);
            EventMachine.Register(CommonEventID.Event_GetRobotIsConnect, OnGetRobotIsConnect);
        }

        public void update()
        {
        }

        public void stop()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnection, this);
            EventMachine.Unregister(CommonEventID.Event_GetRobotIsConnect, OnGetRobotIsConnect);
        }

        private void OnRobotConnection(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_RobotIsConnect, (bool)args[0]);
        }

        /// <summary>
        /// Answers a screen that asks for the link state rather than waiting for a change.
        /// </summary>
        private void OnGetRobotIsConnect(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_RobotIsConnect, mController.IsConnect());
        }
    }
}
