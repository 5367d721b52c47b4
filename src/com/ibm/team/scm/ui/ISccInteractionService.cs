using System;
using System.Runtime.InteropServices;

using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui {
    /// <summary>
    /// COM-visible with a fixed Guid, so changing the Guid or the member order breaks existing COM
    /// callers.
    /// </summary>
    [ComVisible( true )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Security",
        "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes",
        Justification = "This is a com interface. Can't declare guid in interface def" )]
    [Guid( "A85369EE-2B9C-4f96-85B0-1D6BE01AEAA8" )]
    public interface ISccInteractionService {
        /// <summary>Prompts the user for the last known folder if we do not have list of last known folders</summary>
        /// <remarks>This overload displays the sandbox location wizard to the user if there are no last known locations.</remarks>
        /// <param name="sandbox">the selected sandbox path or <tt>null</tt> if the operation was cancelled</param>
        /// <returns>Returns <tt>null</tt> if we could not get the last known location because there were no locations.</returns>
        Nullable<Boolean> GetSandboxLocation( ref String sandbox );
        
        /// <summary>
        /// Returns a viewer that reports progress under the given title.
        /// </summary>
        IProgressViewer GetProgressViewer( String title );

        /// <summary>
        /// The Boolean result reports how the wizard ended; output is an out parameter and is
        /// always assigned before the method returns.
        /// </summary>
        Boolean GetWizardOutput( ShareWizardInput input, out ShareWizardOutput output);
    }
}
