using System.Runtime.InteropServices;

using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui.extender {

    /// !! order of functions must match COM file
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    public interface IFileResourceExtender {
        /// <summary>
        /// Dual COM interface; the property order is part of the COM contract.
        /// </summary>
        FileProperties FileProperties { get; }
    }

}
