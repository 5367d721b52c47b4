using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// P/Invoke declarations for looking up shell icons. The flag values come from the Win32 SHGFI
    /// constants.
    /// </summary>
    class Win32
    {
        public const uint SHGFI_ICON = 0x000000100;     // get icon
        /// <summary>
        /// The value is zero, so combining this flag with SHGFI_ICON adds no bits; a large icon is
        /// what the lookup returns when the small-icon flag is left out.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        public const uint SHGFI_SMALLICON = 0x000000001;     // get small icon

        private const string SHELL32_DLL = "shell32.dll";

        /// <summary>
        /// cbSizeFileInfo must be the marshalled size of SHFILEINFO, for example
        /// Marshal.SizeOf(typeof(SHFILEINFO)). When SHGFI_ICON is set, the icon handle written into
        /// psfi belongs to the caller and must be released with DestroyIcon.
        /// </summary>
        [DllImport(SHELL32_DLL)]
        public static extern IntPtr SHGetFileInfo(string pszPath,
                                                  uint dwFileAttributes,
                                                  ref SHFILEINFO psfi,
                                                  uint cbSizeFileInfo,
                                                  uint uFlags);

    }
}
