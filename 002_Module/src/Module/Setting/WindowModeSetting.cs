using System.Collections.Generic;
using UnityEngine;

namespace Module.Setting
{
    /// <summary>
    /// Full screen or window for the desktop app. Window sizes are written "W * H", as the
    /// settings store them.
    /// </summary>
    public static class WindowModeSetting
    {
        private const string kSeparator = " * ";

        /// <summary>
        /// A window keeps the current size; full screen takes the display's size.
        /// </summary>
        public static void SetWindowMode(bool windowed)
        {
            if (windowed)
            {
                Screen.SetResolution(Screen.width, Screen.height, false);
            }
            else
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
        }

        public static void SetWindowModeResolution(string resolution)
        {
            int width;
            int height;
            if (Parse(resolution, out width, out height))
            {
                Screen.SetResolution(width, height, false);
            }
        }

        /// <summary>
        /// A size larger than the display is cut to it; an unreadable one becomes the display's.
        /// </summary>
        public static string ClampResolutionToScreen(string resolution)
        {
            Resolution display = Screen.currentResolution;
            int width;
            int height;
            if (!Parse(resolution, out width, out height))
            {
                return Format(display.width, display.height);
            }
            return Format(Mathf.Min(width, display.width), Mathf.Min(height, display.height));
        }

        /// <summary>
        /// The display's modes that fit on it, once each, in the order the display lists them.
        /// </summary>
        public static List<string> GetAvailableWindowSize()
        {
            Resolution display = Screen.currentResolution;
            List<string> sizes = new List<string>();
            foreach (Resolution resolution in Screen.resolutions)
            {
                string size = Format(resolution.width, resolution.height);
                if (resolution.width <= display.width && resolution.height <= display.height && !sizes.Contains(size))
                {
                    sizes.Add(size);
                }
            }
            return sizes;
        }

        private static string Format(int width, int height)
        {
            return width + kSeparator + height;
        }

        private static bool Parse(string resolution, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (string.IsNullOrEmpty(resolution))
            {
                return false;
            }
            string[] parts = resolution.Split('*');
            return parts.Length == 2 && int.TryParse(parts[0].Trim(), out width) && int.TryParse(parts[1].Trim(), out height);
        }
    }
}
