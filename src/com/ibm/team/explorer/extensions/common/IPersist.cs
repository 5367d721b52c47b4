using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// Lets the shell ask a band or extension for its class id; the id is copied to the CLSID
    /// buffer the caller passes.
    /// </summary>
    [ComImport]
    [Guid("0000010c-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersist
    {
        void GetClassId(IntPtr loc);
    }
}
