using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// A point of two 32-bit coordinates, laid out as the native POINTL the shell passes in the
    /// band info structure.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINTL
    {
        public int x;
        public int y;

        public POINTL(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
