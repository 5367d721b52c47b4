using System.Runtime.InteropServices;

using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui.extender {

    /// <summary>
    /// Extender backing VS properties for symbolic links.
    /// </summary>
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    public interface ISymlinkResourceExtender {
        /// <summary>
        /// Dual COM interface; members must keep their order for COM clients.
        /// </summary>
        SymlinkProperties SymlinkProperties { get; }
    }
}
