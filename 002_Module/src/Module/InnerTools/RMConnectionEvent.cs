/*
 * Declares one connection event ID, WiFiSSIDChange, value 0.
 */
namespace Module.InnerTools
{
    public enum RMConnectionEvent
    {
        WiFiSSIDChange
    }
}
