using System.Runtime.InteropServices;


namespace com.ibm.team.scm.ui.jazzproperties
    {
    /// <summary>
    /// Dual COM interface kept apart from IResourceExtender, so only resources that are symbolic
    /// links need to implement it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISymlinkResourceExtender
        {
		/// <summary>
		/// Gets the SymlinkProperties.
		/// </summary>
		/// <value> The SymlinkProperties. </value>
		SymlinkProperties SymlinkProperties { get; }
        }
    }
