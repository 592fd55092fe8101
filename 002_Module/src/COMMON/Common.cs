using Base.TOOL;
using LOGIC;
using UnityEngine;

namespace COMMON
{
    public static class Common
    {
        /// <summary>
        /// Player-prefs key under which the last connected robot's firmware version is kept.
        /// </summary>
        public const string FirmwareVersionKey = "FirmwareVersion";

        private const float kFPVAspect = 16f / 9f;

        /// <summary>
        /// The persistent data folder, ending with '/'.
        /// </summary>
        public static string DataPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        public static string GetPersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        public static string GetStreamingAssetsPath
        {
            get { return Application.streamingAssetsPath; }
        }

        public static IDataNode FindData(params string[] keys)
        {
            return DataPool.FindChild(keys);
        }

        /// <summary>
        /// Size of the 16:9 video view in UI units: covering the whole UI root when full, else
        /// fitted inside it with bars on the longer sides.
        /// </summary>
        public static Vector2 GetFPVSize(bool isFullDisplay = true)
        {
            Vector2 screen;
            GameObject root = GameObject.Find("UIViewRoot");
            if (root != null && root.GetComponent<RectTransform>() != null)
            {
                screen = root.GetComponent<RectTransform>().sizeDelta;
            }
            else
            {
                screen = new Vector2(Screen.width, Screen.height);
            }
            bool wider = screen.x / screen.y > kFPVAspect;
            if (wider == isFullDisplay)
            {
                return new Vector2(screen.x, screen.x / kFPVAspect);
            }
            return new Vector2(screen.y * kFPVAspect, screen.y);
        }

        /// <summary>
        /// The name cut to length characters with "..." added when it is longer.
        /// </summary>
        public static string ShortenName(string name, int length)
        {
            if (string.IsNullOrEmpty(name) || name.Length <= length)
            {
                return name;
            }
            return name.Substring(0, length) + "...";
        }
    }
}
