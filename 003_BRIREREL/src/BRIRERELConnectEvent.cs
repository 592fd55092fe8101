/*
 * Exposes four events, added and removed for the remote control and for the aircraft, that outside
 * code subscribes to. The internal call methods let code in this assembly raise them, and each one
 * does nothing when no handler is attached.
 */
namespace BRIREREL
{
    /// <summary>
    /// 连接回调事件
    /// </summary>
    public class BRIRERELConnectEvent
    {
        public delegate void OnDeviceAdded();

        public delegate void OnDeviceRemoved();

        public event OnDeviceAdded mRemoteControlAddEvent;

        public event OnDeviceRemoved mRemoteControlRemovedEvent;

        public event OnDeviceAdded mAircraftAddEvent;

        public event OnDeviceRemoved mAircraftRemovedEvent;

        /// <summary>
        /// Raising an event that has no subscribers throws, so each raiser checks for null before
        /// it invokes.
        /// </summary>
        internal void callRemoteControlAdd()
        {
            if (mRemoteControlAddEvent != null)
            {
                mRemoteControlAddEvent();
            }
        }

        internal void callRemoteControlRemoved()
        {
            if (mRemoteControlRemovedEvent != null)
            {
                mRemoteControlRemovedEvent();
            }
        }

        internal void callAircraftAdd()
        {
            if (mAircraftAddEvent != null)
            {
                mAircraftAddEvent();
            }
        }

        internal void callAircraftRemoved()
        {
            if (mAircraftRemovedEvent != null)
            {
                mAircraftRemovedEvent();
            }
        }
    }
}
