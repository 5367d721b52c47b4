using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// The result codes the desk band gives back to the shell.
    /// </summary>
    [ComVisible(false)]
    public enum EXPLORER_EXT_DESKBAND_HRESULT : uint
    {
        S_OK = 0x00000000,
        E_NOINTERFACE = 0x80004002
    }
}
