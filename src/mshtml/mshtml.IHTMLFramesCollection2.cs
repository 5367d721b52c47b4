namespace mshtml
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base of IHTMLWindow2 in the browser's type library. Nothing here calls its own members, so
    /// none are declared.
    /// </summary>
    [ComImport, Guid("332C4426-26CB-11D0-B483-00C04FD90119"), TypeIdentifier]
    public interface IHTMLFramesCollection2
    {
    }
}
