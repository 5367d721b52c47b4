using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// A rectangle by its edges, laid out as the native RECT the window and docking-site calls
    /// fill in.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
