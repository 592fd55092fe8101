// Stands in for the platform plug-in's Android push notification (BRIREREL.Native.Android); this machine receives none.
namespace BRIREREL.Native.Android
{
    public class BRIRERELAndroidNotificationMessage
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public string URL { get; set; }
    }
}
