/*
 * Classifies the running platform from Application.platform. The editors count as their host
 * desktop, so running in the editor on a Mac reports MacOS whatever the build target is.
 */
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// The platform the app runs on, from Application.platform.
    /// </summary>
    public static class BRIRERELPlatform
    {
        public static bool IOS
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool Android
        {
            get { return Application.platform == RuntimePlatform.Android; }
        }

        public static bool MacOS
        {
            get { return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor; }
        }

        public static bool Windows
        {
            get { return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor; }
        }

        /// <summary>
        /// Checks run in a fixed order, and the match gives a short label; any other platform, such
        /// as RuntimePlatform.LinuxPlayer, returns its enum name, "LinuxPlayer".
        /// </summary>
        public static string CurrentPlatform()
        {
            if (IOS)
            {
                return "iOS";
            }
            if (Android)
            {
                return "Android";
            }
            if (MacOS)
            {
                return "MacOS";
            }
            if (Windows)
            {
                return "Windows";
            }
            return Application.platform.ToString();
        }
    }
}
