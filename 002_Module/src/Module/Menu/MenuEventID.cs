/*
 * Menu module event keys, numbered from zero in declaration order.
 */
namespace Module.Menu
{
    public enum MenuEventID
    {
        Event_UpdateVersion,
        Event_UpdateFirmVersion
    }
}
