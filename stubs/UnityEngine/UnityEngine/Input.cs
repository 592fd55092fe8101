// Stand-in for UnityEngine.Input: keys come from Engine.PressKey for one frame or are held from Hold(key, true) to Hold(key, false)
// (Mouse0 and Mouse1 are the mouse buttons); the mouse moves by MoveMouse (the "Mouse X"/"Mouse Y" axes for one frame); no other
// axes, no joysticks or touches on this desktop run.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly object sLock = new object();
        private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sHolding = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sUp = new HashSet<KeyCode>();
        private static Vector2 sMouseMove;
        private static Vector2 sMouseDelta;
        private static Vector3 sMousePosition;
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
            get { return sMousePosition; }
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
            if (axisName == "Mouse X")
            {
                return sMouseDelta.x;
            }
            // Axis names other than Mouse X and Mouse Y give 0 here, while Unity throws an
            // ArgumentException for an axis not set up in the Input Manager.
            return axisName == "Mouse Y" ? sMouseDelta.y : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            // Every button reads as not pressed here, while Unity looks the name up in the Input
            // Manager and throws an ArgumentException when it is not set up.
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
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

        internal static void Hold(KeyCode key, bool held)
        {
            lock (sLock)
            {
                if (held)
                {
                    sHolding.Add(key);
                }
                else
                {
                    sHolding.Remove(key);
                }
            }
        }

        internal static void MoveMouse(float x, float y)
        {
            lock (sLock)
            {
                sMouseMove += new Vector2(x, y);
            }
        }

        // Keys pressed since the last frame or held are down and held in this frame; keys held in the last frame and not pressed again are up.
        internal static void BeginFrame()
        {
            lock (sLock)
            {
                HashSet<KeyCode> held = new HashSet<KeyCode>(sPressed);
                held.UnionWith(sHolding);
                HashSet<KeyCode> up = new HashSet<KeyCode>(sHeld);
                up.ExceptWith(held);
                HashSet<KeyCode> down = new HashSet<KeyCode>(held);
                down.ExceptWith(sHeld);
                sPressed.Clear();
                sHeld = held;
                sDown = down;
                sUp = up;
                sMouseDelta = sMouseMove;
                sMouseMove = Vector2.zero;
                sMousePosition += (Vector3)sMouseDelta;
            }
        }

        internal static void ResetInput()
        {
            lock (sLock)
            {
                sPressed.Clear();
                sHolding.Clear();
                sMouseMove = Vector2.zero;
                sMouseDelta = Vector2.zero;
                sMousePosition = Vector3.zero;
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
