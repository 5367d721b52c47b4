/*
 * Declares two value types laid out sequentially for passing to Win32 calls: a reparse point data
 * buffer and a shell file info record.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.ui
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct REPARSE_DATA_BUFFER
    {
        public uint ReparseTag;
        public short ReparseDataLength;
        public short Reserved;
        public short SubsNameOffset;
        public short SubsNameLength;
        public short PrintNameOffset;
        public short PrintNameLength;
        /// <summary>
        /// The array is marshalled inline as 16384 UTF-16 chars, which is 32768 bytes after a
        /// 16-byte header (a 4-byte uint plus six 2-byte shorts).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16384)]
        public char[] ReparseTarget;
    }

    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        /// <summary>
        /// No StructLayout is given, so the default Ansi character set applies and these fields
        /// become inline buffers of 260 and 80 one-byte characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

}
