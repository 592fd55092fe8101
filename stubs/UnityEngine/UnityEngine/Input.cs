// Stand-in for UnityEngine.Input: keys come from Engine.PressKey for one frame; no mouse buttons, axes, joysticks or touches on this desktop run.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly object sLock = new object();
        private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sUp = new HashSet<KeyCode>();
        private static readonly Gyroscope sGyro = new Gyroscope();
        private static readonly LocationService sLocation = new LocationService();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool touchPressureSupported
        {
            get { return false; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static Gyroscope gyro
        {
            get { return sGyro; }
        }

        public static LocationService location
        {
            get { return sLocation; }
        }

        public static bool GetKey(KeyCode key)
        {
            return sHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return sDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return sUp.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        internal static void Press(KeyCode key)
        {
            lock (sLock)
            {
                sPressed.Add(key);
            }
        }

        // Keys pressed since the last frame are down and held in this frame; keys held in the last frame and not pressed again are up.
        internal static void BeginFrame()
        {
            lock (sLock)
            {
                HashSet<KeyCode> held = new HashSet<KeyCode>(sPressed);
                HashSet<KeyCode> up = new HashSet<KeyCode>(sHeld);
                up.ExceptWith(held);
                HashSet<KeyCode> down = new HashSet<KeyCode>(held);
                down.ExceptWith(sHeld);
                sPressed.Clear();
                sHeld = held;
                sDown = down;
                sUp = up;
            }
        }

        internal static void ResetInput()
        {
            lock (sLock)
            {
                sPressed.Clear();
                sHeld = new HashSet<KeyCode>();
                sDown = new HashSet<KeyCode>();
                sUp = new HashSet<KeyCode>();
                multiTouchEnabled = true;
                sGyro.enabled = false;
                sGyro.updateInterval = 0f;
                sLocation.Stop();
            }
        }
    }
}
