/*
 * Declares the native plumbing that the explorer extension code shares: Win32 imports from user32,
 * shell32, kernel32 and ole32, shell and desk-band constant sets, marshalled structs, and COM
 * interface layouts for context menus, data objects, docking windows and desk bands.
 * DataObjectUtils.GetPaths uses a subset of these in a fixed order: IDataObject.GetData,
 * GlobalLock, DragQueryFileW, GlobalUnlock, then ReleaseStgMedium. SiteWrapper holds typed views
 * of a host site object plus a raw IUnknown pointer. Its constructor adds a COM reference to that
 * pointer, and its Dispose releases it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using IOleWindow = Microsoft.VisualStudio.OLE.Interop.IOleWindow;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// W-suffixed entries with CharSet.Unicode bind straight to the wide exports. CharSet.Auto
    /// entries let the marshaller choose, which on NT-based Windows is also Unicode.
    /// </summary>
    public class User32
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint InsertMenuW(IntPtr hmenu, uint uPosition, uint uFlags, uint startIndex, string name);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint InsertMenuItemW(IntPtr hmenu, uint uPosition, uint uFlags, ref MENUITEMINFO mii);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreatePopupMenu();


        /// <summary>
        /// Passing 0xFFFFFFFF as ifile returns the number of files in the drop list and copies
        /// nothing. Any other index copies that file's name into filename, with at most cch
        /// characters including the terminator. GetPaths uses both modes.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern uint DragQueryFileW(IntPtr hdrop, uint ifile, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder filename, uint cch);

        /// <summary>
        /// WinUser declares SetParent too, without a CharSet. Both declarations bind to the same
        /// user32 export.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SetWindowLongW(IntPtr hWnd, Int32 nIndex, Int32 dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 GetWindowLongW(IntPtr hWnd, Int32 nIndex);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetWindowPos(IntPtr hWnd, Int32 hWndInsertAfter, Int32 X, Int32 Y, Int32 cx, Int32 cy, uint uFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SendMessageW(IntPtr hwnd, uint msg, uint wParam, uint lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern Int32 TranslateMessage(ref MSG msg);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool DispatchMessageW(ref MSG msg);

        /// <summary>
        /// Returns the locked memory address, or zero on failure. Each successful lock must be
        /// matched by GlobalUnlock on the same handle, as GetPaths does.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GlobalLock(IntPtr handle);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GlobalUnlock(IntPtr handle);

        /// <summary>
        /// Frees the storage that IDataObject.GetData placed in the medium. After this call, its
        /// unionmember handle must not be used again.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern void ReleaseStgMedium([In] ref STGMEDIUM medium);
    }

    /// <summary>
    /// All four fields are private, so managed code can only pass the struct by ref for native code
    /// to fill. Default sequential layout keeps them in left, top, right, bottom order.
    /// </summary>
    [ComVisible(false)]
    public struct BORDERWIDTHS
    {
        private int left;
        private int top;
        private int right;
        private int bottom;
    }

    // most commonly used for the look of folders
    [Flags]
    [ComVisible(false)]
    public enum FOLDERFLAGS : uint
    {
        /// <summary>
        /// Each member is a distinct single bit, so flags combine with |. FWF_ALLOWRTLREADING at
        /// 0x80000000 fits only because the enum is backed by uint.
        /// </summary>
        FWF_NONE = 0,
        FWF_AUTOARRANGE = 0x00000001,
        FWF_ABBREVIATEDNAMES = 0x00000002,
        FWF_SNAPTOGRID = 0x00000004,
        FWF_OWNERDATA = 0x00000008,
        FWF_BESTFITWINDOW = 0x00000010,
        FWF_DESKTOP = 0x00000020,
        FWF_SINGLESEL = 0x00000040,
        FWF_NOSUBFOLDERS = 0x00000080,
        FWF_TRANSPARENT = 0x00000100,
        FWF_NOCLIENTEDGE = 0x00000200,
        FWF_NOSCROLL = 0x00000400,
        FWF_ALIGNLEFT = 0x00000800,
        FWF_NOICONS = 0x00001000,
        FWF_SHOWSELALWAYS = 0x00002000,
        FWF_NOVISIBLE = 0x00004000,
        FWF_SINGLECLICKACTIVATE = 0x00008000,
        FWF_NOWEBVIEW = 0x00010000,
        FWF_HIDEFILENAMES = 0x00020000,
        FWF_CHECKSELECT = 0x00040000,
        FWF_NOENUMREFRESH = 0x00080000,
        FWF_NOGROUPING = 0x00100000,
        FWF_FULLROWSELECT = 0x00200000,
        FWF_NOFILTERS = 0x00400000,
        FWF_NOCOLUMNHEADER = 0x00800000,
        FWF_NOHEADERINALLVIEWS = 0x01000000,
        FWF_EXTENDEDTILES = 0x02000000,
        FWF_TRICHECKSELECT = 0x04000000,
        FWF_AUTOCHECKSELECT = 0x08000000,
        FWF_NOBROWSERVIEWSTATE = 0x10000000,
        FWF_SUBSETGROUPS = 0x20000000,
        FWF_USESEARCHFOLDER = 0x40000000,
        FWF_ALLOWRTLREADING = 0x80000000
    }

    /// <summary>
    /// Members are consecutive mode numbers, not single bits, so a field of this type holds one
    /// mode at a time. For example, FVM_SMALLICON | FVM_LIST gives 2 | 3 = 3, which is just
    /// FVM_LIST.
    /// </summary>
    [ComVisible(false)]
    [Flags]
    public enum FOLDERVIEWMODE : uint
    {
        /// <summary>
        /// FVM_FIRST and FVM_LAST alias FVM_ICON (1) and FVM_CONTENT (8), which bounds the valid
        /// modes as the inclusive range 1 to 8.
        /// </summary>
        FVM_FIRST = 1,
        FVM_ICON = 1,
        FVM_SMALLICON = 2,
        FVM_LIST = 3,
        FVM_DETAILS = 4,
        FVM_THUMBNAIL = 5,
        FVM_TILE = 6,
        FVM_THUMBSTRIP = 7,
        FVM_CONTENT = 8,
        FVM_LAST = 8
    }

    /// <summary>
    /// Two uint-backed enums, view mode first, then flags, giving an 8-byte sequential struct.
    /// </summary>
    [ComVisible(false)]
    public struct FOLDERSETTINGS
    {
        public FOLDERVIEWMODE folderViewMode;
        public FOLDERFLAGS folderFlags;
    }

    [ComVisible(false)]
    public class WinUser
    {
        /// <summary>
        /// The clipboard format GetPaths requests. Its data is a drop-file list read with
        /// DragQueryFileW.
        /// </summary>
        public const short CF_HDROP = 15;
        public const short CF_LOCALE = 16;
        /// <summary>
        /// GetPaths sizes its StringBuilder at FILE_PATH_LEN + 1 but passes FILE_PATH_LEN as the
        /// cap, so a name holds at most 4095 characters plus its terminator.
        /// </summary>
        public const int FILE_PATH_LEN = 4096;

        public const long S_OK = 0;
        public const long S_FALSE = 0x0000001;
        public const long E_FAIL = 0x80004005;
        public const long E_INVALIDARG = 0x80070057;

        // from DESKBAND.H
        public const uint ISIOI_ICONFILE = 0x00000001;
        public const uint ISIOI_ICONINDEX = 0x00000002;

        // flags for GetAncestor()
        public const uint GA_PARENT = 1;

        [DllImport("user32.dll"), ComVisible(false)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// A client rectangle is in client coordinates, so its left and top are 0. GetWindowRect
        /// below returns screen coordinates that include the frame.
        /// </summary>
        [DllImport("user32.dll"), ComVisible(false)]
        public static extern int GetClientRect(IntPtr hwnd, ref RECT size);

        [DllImport("user32.dll"), ComVisible(false)]
        public static extern int GetWindowRect(IntPtr hwnd, ref RECT size);

        /// <summary>
        /// With GA_PARENT (1) this returns the parent window, not the owner.
        /// </summary>
        [DllImport("user32.dll"), ComVisible(false)]
        public static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll"), ComVisible(false)]
        public static extern IntPtr GetDesktopWindow();
    }

    /// <summary>
    /// Bit flags that select what a shell folder enumeration returns. For example, SHCONTF_FOLDERS
    /// | SHCONTF_NONFOLDERS gives 0x60 and asks for both folders and files.
    /// </summary>
    public class SHCONTF
    {
        public const uint SHCONTF_CHECKING_FOR_CHILDREN = 0x00000010;
        public const uint SHCONTF_FOLDERS = 0x00000020;
        public const uint SHCONTF_NONFOLDERS = 0x00000040;
        public const uint SHCONTF_INCLUDEHIDDEN = 0x00000080;
        public const uint SHCONTF_INIT_ON_FIRST_NEXT = 0x00000100;
        public const uint SHCONTF_NETPRINTERSRCH = 0x00000200;
        public const uint SHCONTF_SHAREABLE = 0x00000400;
        public const uint SHCONTF_STORAGE = 0x00000800;
        public const uint SHCONTF_NAVIGATION_ENUM = 0x00001000;
        public const uint SHCONTF_FASTITEMS = 0x00002000;
        public const uint SHCONTF_FLATLIST = 0x00004000;
        public const uint SHCONTF_ENABLE_ASYNC = 0x00008000;
        public const uint SHCONTF_INCLUDESUPERHIDDEN = 0x00010000;
    }

    /// <summary>
    /// SHGDN_NORMAL is 0, the value when no bit is set. The other flags combine, so SHGDN_INFOLDER
    /// | SHGDN_FORPARSING gives 0x8001.
    /// </summary>
    public class SHGDNF
    {
        public const uint SHGDN_NORMAL = 0;
        public const uint SHGDN_INFOLDER = 0x00000001;
        public const uint SHGDN_FOREDITING = 0x00001000;
        public const uint SHGDN_FORADDRESSBAR = 0x00004000;
        public const uint SHGDN_FORPARSING = 0x00008000;
    }

    /// <summary>
    /// Carries both ANSI and UTF-16 copies of each string. The caller sets cbSize to the marshalled
    /// size, which is how the callee tells this form from the shorter CMINVOKECOMMANDINFO.
    /// </summary>
    public struct CMINVOKECOMMANDINFOEX
    {
        public uint cbSize;
        public uint fMask;
        public IntPtr hwnd;
        /// <summary>
        /// Held as IntPtr so it can carry either a pointer to an ANSI verb string or a numeric
        /// command offset in its low word.
        /// </summary>
        public IntPtr lpVerb;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpParameters;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpDirectory;
        public int nShow;
        public uint dwHotKey;
        public IntPtr hIcon;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpTitle;
        public IntPtr lpVerbW;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpParametersW;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpDirectoryW;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpTitleW;
        /// <summary>
        /// Private, so code outside the struct cannot set it and it stays zero. It still takes its
        /// place at the end of the marshalled layout.
        /// </summary>
        private POINT ptInvoke;
    }

    /// <summary>
    /// Here lpVerb is a marshalled string, so this form passes a verb by name only, never a numeric
    /// command offset.
    /// </summary>
    public struct CMINVOKECOMMANDINFO
    {
        public uint cbSize;
        public uint fMask;
        public IntPtr hwnd;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpVerb;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpParameters;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpDirectory;
        public int nShow;
        public uint dwHotKey;
        public IntPtr hIcon;
    }

    /// <summary>
    /// GCS_UNICODE equals GCS_VERBW (4), and that bit is set in every W value and clear in every A
    /// value. For example, 0x14 &amp; 4 = 4, marking UTF-16, while 0x01 &amp; 4 = 0, marking ANSI.
    /// </summary>
    public class GWS_FLAGS
    {
        public const uint GCS_VERBA = 0x00000000; // canonical verb 
        public const uint GCS_HELPTEXTA = 0x00000001; // help text (for status bar) 
        public const uint GCS_VALIDATEA = 0x00000002; // verify that this verb is valid 
        public const uint GCS_VERBW = 0x00000004;	// canonical verb (unicode) 
        public const uint GCS_HELPTEXTW = 0x00000005;	// help text (unicode version) 
        public const uint GCS_VALIDATEW = 0x00000006;	// verify that this verb is valid 
        public const uint GCS_VERBICONW = 0x00000014;	// retrieve the default icon name (unicode) 
        public const uint GCS_UNICODE = 0x00000004;      // for bit testing - Are we using W or A 
    }

    /// <summary>
    /// Methods marked PreserveSig return the raw HRESULT as int. InvokeCommand is not marked, so a
    /// failing HRESULT surfaces as an exception; its argument is a pointer to a marshalled
    /// CMINVOKECOMMANDINFO or CMINVOKECOMMANDINFOEX.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214e4-0000-0000-c000-000000000046")]
    [ComImport]
    public interface IContextMenu
    {
        [PreserveSig]
        int QueryContextMenu(uint hmenu,  // HMENU 
            uint indexMenu,
            uint idCmdFirst,
            uint idCmdLast,
            uint flags);
        void InvokeCommand(IntPtr commandinfoptr);
        [PreserveSig]
        int GetCommandString(UIntPtr idCmd,
            uint uFlags,
            UIntPtr reserved,
            IntPtr Name,
            uint maxChars);
    }

    /// <summary>
    /// GetData is not PreserveSig, so a failure throws COMException and the medium is left
    /// unfilled. The other methods hand back their HRESULT as long.
    /// </summary>
    [ComImport]
    [Guid("0000010e-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataObject
    {
        void GetData(ref FORMATETC pformatetcIn, ref STGMEDIUM pmedium);

        [PreserveSig]
        long GetDataHere(ref FORMATETC pformatetc, ref STGMEDIUM pmedium);

        [PreserveSig]
        long QueryGetData(ref FORMATETC pformatetc);

        [PreserveSig]
        long GetCanonicalFormatEtc(ref FORMATETC pformatectIn, ref FORMATETC pformatetcOut);

        [PreserveSig]
        long SetData(ref FORMATETC pformatetc, ref STGMEDIUM pmedium, bool fRelease);

        [PreserveSig]
        long EnumFormatEtc(uint dwDirection, ref IntPtr ppenumFormatEtc);

        [PreserveSig]
        long DAdvise(ref FORMATETC pformatetc, uint advf, IntPtr pAdvSink, out uint pdwConnection);

        [PreserveSig]
        long DUnadvise(uint dwConnection);

        [PreserveSig]
        long EnumDAdvise(ref IntPtr ppenumAdvise);
    }

    /// <summary>
    /// With CharSet.Unicode, wszTitle is marshalled inline as a fixed 255-character UTF-16 array,
    /// and a longer title is truncated. dwMask tells which fields the host wants filled.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DESKBANDINFO
    {
        public uint dwMask;
        public POINTL ptMinSize;
        public POINTL ptMaxSize;
        public POINTL ptIntegral;
        public POINTL ptActual;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string wszTitle;
        public uint dwModeFlags;
        public uint crBkgnd;
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("fc4801a3-2ba9-11cf-a229-00aa003d7352")]
    [ComImport]
    public interface IObjectWithSite
    {
        void SetSite(
            [MarshalAs(UnmanagedType.IUnknown)] Object pUnkSite
        );

        [PreserveSig]
        long GetSite(ref Guid riid, out IntPtr ppvSite);
    }

    /// <summary>
    /// fSetFocus is an Int32 used as a BOOL, where nonzero means the object gained focus.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("f1db8392-7331-11d0-8c99-00a0c92dbfe8")]
    [ComImport]
    public interface IInputObjectSite
    {
        [PreserveSig]
        Int32 OnFocusChangeIS(
            IntPtr /* IUnknown */ punkObj,
            Int32 fSetFocus
        );
    }

    /// <summary>
    /// HasFocusIO and TranslateAcceleratorIO answer with S_OK or S_FALSE, the two values COMHResult
    /// names.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("68284faa-6a48-11d0-8c78-00c04fd918b4")]
    [ComImport]
    public interface IInputObject
    {
        void UIActivateIO(
            bool fActivate,
            ref MSG msg);

        [PreserveSig]
        long HasFocusIO();

        [PreserveSig]
        long TranslateAcceleratorIO(ref MSG msg);
    }

    [ComImport]
    [Guid("012DD920-7B26-11D0-8CA9-00A0C92DBFE8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDockingWindow
    {
        void ShowDW(bool fShow);

        void CloseDW(uint dwReserved);

        void ResizeBorderDW(IntPtr rect, IntPtr punkToolbarSite, bool fReserved);
    }

    [ComImport]
    [Guid("2A342FC2-7B26-11D0-8CA9-00A0C92DBFE8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDockingWindowSite
    {
        [PreserveSig]
        long GetBorderDW(IntPtr punkObj, ref RECT prcBorder);

        [PreserveSig]
        long RequestBorderSpaceDW(IntPtr punkObj, ref BORDERWIDTHS pbw);

        [PreserveSig]
        long SetBorderSpaceDW(IntPtr punkObj, ref BORDERWIDTHS pbw);
    }

    /// <summary>
    /// The GetWindow, ContextSensitiveHelp, ShowDW, CloseDW and ResizeBorderDW methods come before
    /// GetBandInfo because a ComImport interface must list the full vtable in order, inherited
    /// methods included.
    /// </summary>
    [ComImport]
    [Guid("EB0FE172-1A3A-11D0-89B3-00A0C90A90AC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeskBand
    {
        void GetWindow(out IntPtr phwnd);

        void ContextSensitiveHelp(bool fEnterMode);

        void ShowDW(bool fShow);

        void CloseDW(uint dwReserved);

        void ResizeBorderDW(IntPtr rect, IntPtr punkToolbarSite, bool fReserved);

        void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO pdbi);
    }

    /// <summary>
    /// Both members are success codes. S_FALSE (1) signals a negative answer without an error.
    /// </summary>
    [ComVisible(false), Flags]
    public enum COMHResult : long
    {
        S_OK = 0x00000000L,
        S_FALSE = 0x00000001L
    }

    // Type definitions used by the Dialog functionality
    public delegate bool DialogProc(IntPtr hwndDlg, int uMsg, IntPtr wParam, IntPtr lParam);
    /// <summary>
    /// Mixes dwMask constants with dwModeFlags constants. TITLE and DBIMF_UNDELETEABLE share 0x10,
    /// so the meaning depends on which DESKBANDINFO field holds the value.
    /// </summary>
    [ComVisible(false)]
    public class DBIMF
    {
        public const uint NORMAL = 0x00000000;		// Band's size is fixed.
        public const uint MINSIZE = 0x00000001;		// Band is at least its minimum size.
        public const uint MAXSIZE = 0x00000002;		// Band is no larger than its maximum size.
        public const uint INTEGRAL = 0x00000004;		// Band is always sized to an integral of its integral size.
        public const uint ACTUAL = 0x00000008;		// Band is sized to its actual size.
        public const uint TITLE = 0x00000010;		// Band has a title displayed to the left of the band.
        public const uint MODEFLAGS = 0x00000020;		// Explorer should check array bits.
        public const uint BKCOLOR = 0x00000040;		// Band's background color should be set to crBkgnd member of DESKBANDINFO.
        public const uint VARIABLEHEIGHT = 0x00000008;	// same as ACTUAL
        public const uint DBIMF_VARIABLEHEIGHT = 0x00000008;	// Band's height can be changed.
        public const uint DBIMF_UNDELETEABLE = 0x00000010;	// Band can't be removed from the band container.
    }

    /// <summary>
    /// Holds the site's IInputObjectSite and IOleWindow views together with an IUnknown pointer
    /// carrying its own reference. Dispose clears all three.
    /// </summary>
    [ComVisible(false)]
    public class SiteWrapper : IDisposable
    {
        private IntPtr _sitePtr = IntPtr.Zero;
        private IInputObjectSite _site;
        private IOleWindow _dockSite;

        public IntPtr SitePtr
        {
            get { return _sitePtr; }
        }

        public IInputObjectSite Site
        {
            get { return _site; }
        }
        public IOleWindow DockSite
        {
            get { return _dockSite; }
        }

        /// <summary>
        /// A null site leaves every field empty. Each cast runs a QueryInterface, so if one fails,
        /// fields assigned earlier keep their values: a site without IOleWindow leaves _site set,
        /// _dockSite null and _sitePtr zero. The exception is logged at Error level, which
        /// RTCTrace.Msg writes whatever the switch levels are.
        /// </summary>
        public SiteWrapper(Object site)
        {
            if (site != null)
            {
                try
                {
                    _site = (IInputObjectSite)site;
                    _dockSite = (IOleWindow)site;
                    // Adds a COM reference, which the Marshal.Release in Dispose balances.
                    _sitePtr = Marshal.GetIUnknownForObject(site);
                }

                catch (Exception ex)
                {
                    global::com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex);
                }
            }
        }

        /// <summary>
        /// Releases the pointer only while it is nonzero. Because it is then reset to zero, a
        /// second Dispose call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (_sitePtr != IntPtr.Zero)
            {
                Marshal.Release(_sitePtr);
            }

            _sitePtr = IntPtr.Zero;
            _site = null;
            _dockSite = null;
        }
    }
}
