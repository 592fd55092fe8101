using System;

namespace BRIREREL.Robot.Service.Internal
{
    /// <summary>
    /// Receives the bridge events of the types it is registered for; called on the native
    /// callback thread, so ptr is valid only during the call.
    /// </summary>
    public interface IEventHandler
    {
        void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, int length, ulong tag);
    }
}
