// Stand-in for UnityEngine.Screen: one fixed 1920x1080 desktop display; settings are kept, nothing is shown.
namespace UnityEngine
{
    public static class Screen
    {
        private const int DisplayWidth = 1920;
        private const int DisplayHeight = 1080;

        private static int sWidth = DisplayWidth;
        private static int sHeight = DisplayHeight;
        private static bool sFullScreen = true;

        public static int width
        {
            get { return sWidth; }
        }

        public static int height
        {
            get { return sHeight; }
        }

        public static bool fullScreen
        {
            get { return sFullScreen; }
            set { sFullScreen = value; }
        }

        public static Resolution currentResolution
        {
            get { return Display(); }
        }

        public static Resolution[] resolutions
        {
            // This stub lists only the one fixed display mode, unlike Unity, which lists every
            // full-screen resolution the monitor supports.
            get { return new Resolution[] { Display() }; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // In this stub the new size takes effect at once, whereas Unity applies a resolution
            // change only when the current frame has finished.
            sWidth = width;
            sHeight = height;
            sFullScreen = fullscreen;
        }

        internal static void ResetScreen()
        {
            sWidth = DisplayWidth;
            sHeight = DisplayHeight;
            sFullScreen = true;
            orientation = ScreenOrientation.LandscapeLeft;
        }

        private static Resolution Display()
        {
            Resolution resolution = new Resolution();
            resolution.width = DisplayWidth;
            resolution.height = DisplayHeight;
            return resolution;
        }
    }
}
