// Stand-in for Unity's UnityEngine.GL (only IssuePluginEvent, which runs a native plug-in's render callback).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class GL
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RenderEventCallback(int eventId);

        // Unity calls the callback on its render thread; the stand-in has no render thread and calls it at once.
        public static void IssuePluginEvent(IntPtr callback, int eventID)
        {
            if (callback == IntPtr.Zero)
            {
                return;
            }
            Marshal.GetDelegateForFunctionPointer<RenderEventCallback>(callback)(eventID);
        }
    }
}
