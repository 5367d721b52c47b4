/*
 * Wraps two shell32.dll calls. SHChangeNotify tells Explorer views that an item, a folder's
 * contents or a folder's attributes changed; ShellExecute opens or explores a folder or opens a
 * file. Each refresh method copies the path into unmanaged memory as a UTF-16 string and sends the
 * notification with SHCNF_PATHW, so the shell reads a wide-character path. It then frees the
 * buffer. SHCNF_FLUSH makes the call wait until the notification is delivered. Refresh errors are
 * traced rather than thrown, and the ShellExecute helpers ignore its return value.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    [ComVisibleAttribute(false)]
    public enum SHCNE_FLAGS : uint
    {
        /// <summary>
        /// These values match the Windows Shell SHCNE_ constants, so they are cast to uint and
        /// passed straight through.
        /// </summary>
        SHCNE_ALLEVENTS = 0x7FFFFFFF,
        SHCNE_ATTRIBUTES = 0x00000800, // the attributes of an item or folder have changed
        SHCNE_UPDATEDIR = 0x00001000,  // contents of a folder have changed
        SHCNE_UPDATEITEM = 0x00002000  // an item in a folder has changed 
    };

    [ComVisibleAttribute(false)]
    public enum SHCNF_FLAGS : uint
    {
        // Type of the second parameter (parameter1)
        SHCNF_DWORD  = 0x0003,  // DWORD
        SHCNF_PATHW  = 0x0005,  // unicode string
        SHCNF_PRINTERW = 0x0006,  // unicode string
        /// <summary>
        /// SHCNF_TYPE masks the low byte, which holds the parameter type; the flush bits above it
        /// are ORed with a type.
        /// </summary>
        SHCNF_TYPE   = 0x00FF,
        SHCNF_FLUSH  = 0x1000,  // Flush SHCNE_CHANGENOTIFY events to the viewers, do not return until the flush is complete
        SHCNF_FLUSHNOWAIT = 0x3000  // Flush SHCNE_CHANGENOTIFY events to the viewers, return as soon as the flush has begun
    };

    [ComVisibleAttribute(false)]
    public static class Shell32
    {
        // http://msdn.microsoft.com/en-us/library/windows/desktop/bb762118(v=vs.85).aspx
        // http://pinvoke.net/default.aspx/shell32.SHChangeNotify
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        public static extern void SHChangeNotify( uint eventId, uint uFlags, IntPtr param1, IntPtr param2);

        // http://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
        // http://pinvoke.net/default.aspx/shell32.ShellExecute
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError=true)]
        public static extern int ShellExecute(IntPtr hwnd, string Operation,
                string filename,string parameters,string directory, int showCmd);

        public static void RefreshItemInExplorer(String path)
        {
            try
            {
                IntPtr lPath = Marshal.StringToHGlobalUni(path);

                // SHCNF_PATHW | SHCNF_FLUSH is 0x1005: the path type in the low byte and the flush
                // bit above it. Item updates pass the same path as both parameters.
                SHChangeNotify((uint)SHCNE_FLAGS.SHCNE_UPDATEITEM, (uint)(SHCNF_FLAGS.SHCNF_PATHW | SHCNF_FLAGS.SHCNF_FLUSH), lPath, lPath);

                Marshal.FreeHGlobal(lPath);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        public static void RefreshFolderAttributesInExplorer(String path)
        {
            try
            {
                IntPtr lPath = Marshal.StringToHGlobalUni(path);

                // SHCNE_ATTRIBUTES reports a change to the folder's own attributes, not to its
                // contents.
                SHChangeNotify((uint)SHCNE_FLAGS.SHCNE_ATTRIBUTES, (uint)( SHCNF_FLAGS.SHCNF_PATHW | SHCNF_FLAGS.SHCNF_FLUSH), lPath, IntPtr.Zero);

                Marshal.FreeHGlobal(lPath);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        public static void RefreshFolderInExplorer(String path)
        {
            try
            {
                IntPtr lPath = Marshal.StringToHGlobalUni(path);

                SHChangeNotify((uint)SHCNE_FLAGS.SHCNE_UPDATEDIR, (uint)(SHCNF_FLAGS.SHCNF_PATHW | SHCNF_FLAGS.SHCNF_FLUSH), lPath, IntPtr.Zero);

                Marshal.FreeHGlobal(lPath);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        public static void OpenFolder(String Folder)
        {
            // The last argument is the Win32 show command: 3 shows maximized, 8 shows in the
            // current state without activating, and 1 shows normally.
            ShellExecute(IntPtr.Zero, "open", Folder, null, null, 3);
        }

        public static void DisplayWindow(String Folder)
        {
            ShellExecute(IntPtr.Zero, "open", Folder, null, null, 8);
        }

        public static void ExploreFolder(String Folder)
        {
            // The explore verb opens the folder in an Explorer window rather than the plain folder
            // view.
            ShellExecute(IntPtr.Zero, "explore", Folder, null, null, 3);
        }

        public static void OpenFile(String FileName)
        {
            // A null operation uses the file's default verb.
            ShellExecute(IntPtr.Zero, null, FileName, null, null, 1);
        }
    }
}
