/*
 * Binds the Win32 LockWindowUpdate call, which suspends drawing of one window; passing zero
 * re-enables drawing.
 */
using System.Runtime.InteropServices;

namespace ZalbeVel
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool LockWindowUpdate(nint hWndLock);
    }
}
