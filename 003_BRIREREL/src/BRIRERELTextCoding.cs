using System;
using System.Runtime.InteropServices;

namespace BRIREREL
{
    public static class BRIRERELTextCoding
    {
        /// <summary>
        /// Reads a zero-terminated UTF-8 string from native memory; null for a null pointer.
        /// </summary>
        public static string StringFromPtr(IntPtr ptr)
        {
            return Marshal.PtrToStringUTF8(ptr);
        }
    }
}
