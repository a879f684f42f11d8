/*
 * Binds three parameterless functions from an unmanaged library as static methods using the cdecl
 * calling convention; their behaviour lives entirely in the native code.
 */
using System.Runtime.InteropServices;


namespace ObroLor {
    class HTTPPause {
        [DllImport("LibYmGC.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitHTTPPause();
        [DllImport("LibYmGC.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void QuitHTTPPause();
        [DllImport("LibYmGC.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DoHTTPPause();
    }
}
