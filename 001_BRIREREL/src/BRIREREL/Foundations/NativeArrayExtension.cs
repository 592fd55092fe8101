using System;
using System.Runtime.InteropServices;

namespace BRIREREL.Foundations
{
    public static class NativeArrayExtension
    {
        /// <summary>
        /// Copies length elements of T from native memory into a new managed array.
        /// </summary>
        public static T[] GetNativeArray<T>(this IntPtr ptr, int length) where T : struct
        {
            T[] array = new T[length];
            int size = Marshal.SizeOf<T>();
            for (int i = 0; i < length; i++)
            {
                array[i] = Marshal.PtrToStructure<T>(ptr + i * size);
            }
            return array;
        }
    }
}
