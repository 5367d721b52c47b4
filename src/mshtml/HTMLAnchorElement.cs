using System.Runtime.InteropServices;

namespace mshtml {
    /// <summary>
    /// An anchor element of the page (IHTMLAnchorElement), reached through IDispatch. Only the
    /// link target is declared.
    /// </summary>
    [ComImport, Guid("3050F1DA-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLAnchorElement {
        string href { [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; }
    }
}
