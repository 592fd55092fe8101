// Stand-in for UnityEngine.Cursor (mouse cursor state; kept, nothing drawn).
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        // A new start shows the cursor, free, as the player starts.
        internal static void ResetCursor()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
