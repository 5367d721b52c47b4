/*
 * Pulls file paths out of a COM data object holding a drop-file list. GetPaths requests CF_HDROP
 * in global memory, locks it, asks DragQueryFileW for the count and then each name, and finally
 * unlocks the memory and releases the medium.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices.ComTypes;

namespace com.ibm.team.explorer.extensions.utils
{
    using System.Diagnostics;
    using com.ibm.team.explorer.extensions.common;
    using com.ibm.team.RTC.NET.diagnostic;

    public class DataObjectUtils
    {
        public static List<string> GetPaths(IDataObject obj)
        {
            List<string> paths = new List<string>();

            StringBuilder sb = new StringBuilder(WinUser.FILE_PATH_LEN +1 );

            FORMATETC fmte = new FORMATETC();

            fmte.cfFormat = WinUser.CF_HDROP;
            fmte.dwAspect = DVASPECT.DVASPECT_CONTENT;
            fmte.ptd = IntPtr.Zero;
            fmte.lindex = -1;
            fmte.tymed = TYMED.TYMED_HGLOBAL;
            
            STGMEDIUM stgm = new STGMEDIUM();
            stgm.tymed = TYMED.TYMED_HGLOBAL;

            // If the object lacks this format, GetData throws before anything is locked, so the
            // unlock and release below never run.
            obj.GetData(ref fmte, ref stgm);

            IntPtr argh = User32.GlobalLock(stgm.unionmember);
            if (argh == IntPtr.Zero)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Unable to obtain global memory, got a zero");

            }

            uint count = User32.DragQueryFileW(argh, 0xffffffff, sb, WinUser.FILE_PATH_LEN);

            // A count of zero returns an empty list. The one StringBuilder is reused, and each
            // call overwrites the previous name before it is copied out.
            for (uint i = 0; i < count; ++i)
            {
                User32.DragQueryFileW(argh, i, sb, WinUser.FILE_PATH_LEN);
                paths.Add(sb.ToString());
            }

            User32.GlobalUnlock(stgm.unionmember);

            User32.ReleaseStgMedium(ref stgm);

            return paths;
        }



    }
}
