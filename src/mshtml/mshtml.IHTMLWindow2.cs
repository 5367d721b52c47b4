/*
 * Declares just the execScript member of the MSHTML window interface, which this program uses to
 * run JavaScript text in a loaded page.
 */
namespace mshtml
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), TypeIdentifier, DefaultMember("item")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        [DispId(1165)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object execScript([In, MarshalAs(UnmanagedType.BStr)] string code, [MarshalAs(UnmanagedType.BStr), In] string language = "JScript");
    }
}
