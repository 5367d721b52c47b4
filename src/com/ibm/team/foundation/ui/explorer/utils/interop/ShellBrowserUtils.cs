using System.Runtime.InteropServices;
using System.Windows.Interop;
using com.ibm.team.foundation.core.utils;
using System.Threading;

namespace com.ibm.team.foundation.ui.explorer.utils.interop
{
    /// <summary>
    /// Class will all the interop fucntions to work with the shell browser.
    /// Current RTC implementation that uses Winforms is replaced by the same in 
    /// native C++ code. The native c++ function calls have been exposed as wpaper 
    /// calls for .net consumption
    /// </summary>
    public class ShellBrowserUtils
    {
        /// <summary>
        /// External function call to invoe the native C++ function.
        /// </summary>
        [DllImport("RTCExtensionUtils_Cpp.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ShowPendingChanges(System.IntPtr windowHandle);

        /// <summary>
        /// Invokes shell explorer loads image list. Invoke it in a STA thread, if not
        /// it may go into an infinite loop.
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        [DllImport("RTCExtensionUtils_Cpp.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ShowWithPendingChanges(string folder);

        /// <summary>
        /// Wrapper for OpenShellControlPanel native c++ function
        /// </summary>
        [DllImport("RTCExtensionUtils_Cpp.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void OpenShellControlPanel(string controlPanelFolder);

        /// <summary>
        /// Opens a folder through shell and calls OpenWithPendingChanges
        /// to load the pending changes within it.
        /// </summary>
        /// <param name="folder"></param>
        public static void OpenWithPendingChanges(string folder)
        {
            if (!ShowWithPendingChanges(folder))
            {
                Shell32.OpenFolder(folder);
                // Up to ten extra tries, waiting 100, 200, … 1000 ms, about 5.5 s in all, while
                // the opened folder window appears.
                for (int retryCount = 100; retryCount <= 1000; retryCount += 100)
                {
                    Thread.Sleep(retryCount);
                    if (ShowWithPendingChanges(folder))
                    {
                        break;
                    }
                }
            }
        }
    }
}
