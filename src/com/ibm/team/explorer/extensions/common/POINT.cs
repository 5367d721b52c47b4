using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// A point in screen or client coordinates, laid out as the native POINT.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }
}
