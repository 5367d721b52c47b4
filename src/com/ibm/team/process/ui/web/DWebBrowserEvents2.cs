using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace com.ibm.team.process.ui.web
{
    /// <summary>The DWebBrowserEvents2 interface defines events that are unique to the WebBrowser control.</summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {

        /// <summary>
        /// Only NavigateError is declared. The DispId is what routes this event from the browser's
        /// event sink to the method.
        /// </summary>
        [DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
    }
}
