/*
 * Event IDs for opening a status type and for the close animation finishing.
 */
namespace Module.GamePadStatus
{
    public enum GamePadEventID
    {
        Event_UIOpenStatusType,
        Event_CloseAnimFinish
    }
}
