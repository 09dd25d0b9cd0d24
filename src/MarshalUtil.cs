/*
 * Reads a fixed-size text field held inside a struct. It copies the struct into an unmanaged
 * buffer and decodes it as ANSI or UTF-16, cutting the result at the first NUL.
 */
using System;
using System.Runtime.InteropServices;


namespace WindowPositionRestore
{
    /// <summary>
    /// マーシャリング用のワークエリアを裏側で確保するかどうか
    /// </summary>
    public static class MarshalUtil
    {
        public static string GetStringFromAnsi<T>(T obj, int size)
            where T : struct
        {
            return GetString<T>(obj, size, ptr => Marshal.PtrToStringAnsi(ptr, size));
        }

        public static string GetStringFromUni<T>(T obj, int size)
            where T : struct
        {
            // size is in bytes, so UTF-16 reads size / 2 characters; e.g. 520 bytes give 260.
            return GetString<T>(obj, size, ptr => Marshal.PtrToStringUni(ptr, size / 2));
        }

        private static string GetString<T>(T obj, int size, Func<IntPtr, string> func)
        {
            var ptr = IntPtr.Zero;
            try
            {
                // size must be at least the marshaled size of T, since StructureToPtr writes that
                // many bytes into this buffer. The finally block frees the buffer even when
                // decoding throws.
                ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(obj, ptr, false);
                var str = func(ptr);
                int i = str.IndexOf('\0');
                return (i != -1) ? str.Substring(0, i) : str;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
    }
}
