using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// The bits of DESKBANDINFO.dwMask: each one asks the band for one member of the structure.
    /// </summary>
    [ComVisible(false)]
    public class DBIM
    {
        public const uint DBIM_MINSIZE = 0x00000001;
        public const uint DBIM_MAXSIZE = 0x00000002;
        public const uint DBIM_INTEGRAL = 0x00000004;
        public const uint DBIM_ACTUAL = 0x00000008;
        public const uint DBIM_TITLE = 0x00000010;
        public const uint DBIM_MODEFLAGS = 0x00000020;
        public const uint DBIM_BKCOLOR = 0x00000040;
    }
}
