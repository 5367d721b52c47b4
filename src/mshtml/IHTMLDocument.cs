using System.Runtime.InteropServices;

namespace mshtml {
    /// <summary>
    /// Base interface of IHTMLDocument2. Its one member keeps the slots of the derived interface
    /// where MSHTML has them.
    /// </summary>
    [ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637"), TypeIdentifier()]
    public interface IHTMLDocument {
        object Script { [DispId(1001)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get; }
    }
}
