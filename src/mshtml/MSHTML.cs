/*
 * Declares managed views of MSHTML COM interfaces for a document, elements, script and style
 * elements and style sheets, plus one event delegate. Each interface is bound by its COM GUID and
 * each member by its dispatch id. Calls therefore reach the matching member of the underlying COM
 * object by id rather than by the order or name used here. TypeIdentifier marks these as local
 * type-equivalent declarations, so they can be matched with the same types from other assemblies.
 * Strings cross as BSTR, and object references cross as COM interfaces.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;

namespace mshtml {
    #region COM Event Handler Delegates
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLButtonElementEvents_onpropertychangeEventHandler")]
    public delegate void HTMLButtonElementEvents_onpropertychangeEventHandler();
    #endregion
    #region COM Interfaces

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), TypeIdentifier()]
    public interface IHTMLDocument2  : IHTMLDocument{
        /// <summary>
        /// The body for the current document object.
        /// </summary>
        IHTMLElement body { [DispId(1004)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier()]
    public interface IHTMLElement {
        /// <summary>
        /// The VARIANT result is marshaled to object; lFlags defaults to 0 when omitted.
        /// </summary>
        [DispId(-2147417610)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object getAttribute([In, MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In] int lFlags = 0);

        string tagName { [DispId(-2147417108)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; }

        /// <summary>
        /// The getter and setter share one dispatch id, and the setter's value is passed in as a
        /// BSTR.
        /// </summary>
        string innerHTML { [DispId(-2147417086)]
            [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147417086)]
            set; }

        string outerHTML { [DispId(-2147417084)]
            [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]
            [DispId(-2147417084)]
            set; }
    }

    [ComImport, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier()]
    public interface IHTMLScriptElement {
        string text { [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; [DispId(1006)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set; }
    }

    [ComImport, Guid("3050F375-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier()]
    public interface IHTMLStyleElement {
        string type { [DispId(1002)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; [DispId(1002)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set; }

        /// <summary>
        /// Returns the sheet of this style element through the IHTMLStyleSheet view declared below.
        /// </summary>
        IHTMLStyleSheet styleSheet { [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(1004)]
            get; }
    }

    [ComImport, TypeIdentifier(), Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLStyleSheet {
        string href { [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; [DispId(1006)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set; }
    }
    #endregion
}
