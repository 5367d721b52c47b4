using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.extender {

    /// !! order of functions must match COM file
    /// <summary>
    /// Extender exposing why a resource is ignored.
    /// </summary>
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    public interface IIgnoredResourceExtender {
        /// <summary>
        /// Dual COM interface; adding or reordering members changes the COM layout.
        /// </summary>
        string IgnoredDueTo { get; }
    }
}
