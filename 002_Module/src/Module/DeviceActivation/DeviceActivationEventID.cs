/*
 * Event IDs 0 to 2: activation and exit from the UI, then activation info.
 */
namespace Module.DeviceActivation
{
    public enum DeviceActivationEventID
    {
        Event_UI2DeviceActivation,
        Event_UI2Exit,
        Event_DeviceActivationInfo
    }
}
