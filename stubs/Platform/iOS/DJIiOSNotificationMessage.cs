// Stands in for the platform plug-in's iOS push notification (BRIREREL.Native.iOS); this machine receives none.
namespace BRIREREL.Native.iOS
{
    public class DJIiOSNotificationMessage
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public string URL { get; set; }
    }
}
