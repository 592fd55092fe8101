using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// App-wide values and flags shared between systems and views.
    /// </summary>
    public static class GlobeValue
    {
        /// <summary>
        /// True runs the app against the virtual robot instead of a real one.
        /// </summary>
        public static bool IsSimulator = false;

        public static bool IsInGuidanceState = false;

        public static bool IsDeviceActivating = false;

        public static bool IsInUpgrading = false;

        public static bool IsMotorAddressing = false;

        /// <summary>
        /// Width in UI units kept clear of the screen notch; set at start from the platform.
        /// </summary>
        public static int NotchHeight = 0;

        /// <summary>
        /// 0 unknown or equal, -1 robot firmware newer than the app's list, 1 older.
        /// </summary>
        public static int VersionComparison = 0;

        /// <summary>
        /// The battle protocol version of this app, from the bundled version list (-1 when
        /// missing).
        /// </summary>
        public static int BattleVersion = -1;

        public static float DefaultScrollSensitivity = 30f;

        /// <summary>
        /// Player colours of a room, by colour ID; 8 and 9 are the red and blue teams.
        /// </summary>
        public static Color[] CommonPlayerUIColors = new Color[]
        {
            new Color(255f / 255, 60f / 255, 60f / 255),
            new Color(60f / 255, 150f / 255, 255f / 255),
            new Color(255f / 255, 200f / 255, 0f / 255),
            new Color(0f / 255, 220f / 255, 120f / 255),
            new Color(190f / 255, 90f / 255, 255f / 255),
            new Color(255f / 255, 130f / 255, 40f / 255),
            new Color(0f / 255, 230f / 255, 230f / 255),
            new Color(255f / 255, 100f / 255, 190f / 255),
            new Color(255f / 255, 40f / 255, 40f / 255),
            new Color(40f / 255, 110f / 255, 255f / 255),
        };

        /// <summary>
        /// LED colours sent to the robot for the same colour IDs.
        /// </summary>
        public static Color[] CommonRobotColors = new Color[]
        {
            new Color(255f / 255, 0f / 255, 0f / 255),
            new Color(0f / 255, 80f / 255, 255f / 255),
            new Color(255f / 255, 180f / 255, 0f / 255),
            new Color(0f / 255, 255f / 255, 80f / 255),
            new Color(160f / 255, 0f / 255, 255f / 255),
            new Color(255f / 255, 80f / 255, 0f / 255),
            new Color(0f / 255, 255f / 255, 255f / 255),
            new Color(255f / 255, 0f / 255, 160f / 255),
            new Color(255f / 255, 0f / 255, 0f / 255),
            new Color(0f / 255, 0f / 255, 255f / 255),
        };
    }
}
