using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// A window message as the message loop hands it over; the layout must match the native MSG,
    /// since it is passed by reference to the message functions and the input object interfaces.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public POINT pt;
    }
}
