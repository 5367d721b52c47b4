/*
 * Declares the Win32 entry points called from managed code: shell icon lookup from shell32, icon
 * release from user32, and file opening, device control and handle closing from kernel32. A caller
 * that gets an icon handle through SHGetFileInfo with SHGFI_ICON owns it and has to pass it to
 * DestroyIcon. A handle from CreateFile has to go to CloseHandle once DeviceIoControl or other
 * work on it is done.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.ui
{
    class Win32
    {
        /// <summary>
        /// The SHGFI_ flags are OR-ed into uFlags. SHGFI_LARGEICON is zero, so a large icon comes
        /// back whenever SHGFI_SMALLICON is not set; for example, SHGFI_ICON | SHGFI_SMALLICON =
        /// 0x101 asks for the small icon.
        /// </summary>
        public const uint SHGFI_ICON = 0x000000100;     // get icon
        public const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        public const uint SHGFI_SMALLICON = 0x000000001;     // get small icon

        private const string SHELL32_DLL = "shell32.dll";

        /// <summary>
        /// Declared without SetLastError, so Marshal.GetLastWin32Error tells nothing about this
        /// call.
        /// </summary>
        [DllImport(SHELL32_DLL)]
        public static extern IntPtr SHGetFileInfo(string pszPath,
                                                  uint dwFileAttributes,
                                                  ref SHFILEINFO psfi,
                                                  uint cbSizeFileInfo,
                                                  uint uFlags);

        private const string USER32_DLL = "user32.dll";

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        private const string KERNEL32_DLL = "kernel32.dll";

        /// <summary>
        /// Win32 error codes, as Marshal.GetLastWin32Error returns them.
        /// </summary>
        public enum Error
        {
            /// <summary>
            /// Only the success code is named; compare any other value from GetLastWin32Error as a
            /// plain number.
            /// </summary>
            SUCCESS = 0
        }

        /// <summary>
        /// Opens a file or folder (CreateFileW); the FileAccess, FileShare and FileMode values are
        /// passed as the Win32 access, share and creation flags of the same numbers.
        /// </summary>
        [DllImport(KERNEL32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateFile(string lpFileName,
                                               [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
                                               [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
                                               int lpSecurityAttributes,
                                               [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
                                               uint dwFlagsAndAttributes,
                                               IntPtr hTemplateFile);

        /// <summary>
        /// The output is marshalled straight into a REPARSE_DATA_BUFFER, so nOutBufferSize has to
        /// be that struct's marshalled size.
        /// </summary>
        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice,
                                                  uint dwIoControlCode,
                                                  IntPtr lpInBuffer,
                                                  int nInBufferSize,
                                                  out REPARSE_DATA_BUFFER lpOutBuffer,
                                                  int nOutBufferSize,
                                                  out uint lpBytesReturned,
                                                  IntPtr lpOverlapped);

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

    }
}
