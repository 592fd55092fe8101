/*
 * Keys of events the media library's system and views exchange.
 */
namespace Module.MediaLibrary
{
    public enum MediaLibraryEvent
    {
        Event_DeleteMediaUI,
        Event_DetailFullScreen,
        Event_LoadMedia,
        Event_DeleteMedia
    }
}
