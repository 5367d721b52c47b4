using System.Runtime.InteropServices;

namespace com.ibm.team.foundation.ui.explorer.utils.interop
{
    /// <summary>
    /// Class will all the interop fucntions to work with bitmaps.
    /// Current RTC implementation that uses Winforms is replaced by the same in 
    /// native C++ code. The native c++ function calls have been exposed as wpaper 
    /// calls for .net consumption
    /// </summary>
    public class BitmapUtils
    {
        /// <summary>
        /// Wrapper for CreateBitmap function.
        /// </summary>
        /// <returns></returns>
        [DllImport("RTCExtensionUtils_Cpp.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateBitMapFromHandle(System.IntPtr iconHandle, ref System.IntPtr bitMap);        
    }
}
