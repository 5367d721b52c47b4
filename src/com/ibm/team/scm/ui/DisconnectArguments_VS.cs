using System.Collections.Generic;

using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Adds the projects chosen in the Visual Studio UI to the shared disconnect arguments.
    /// </summary>
    public class DisconnectArguments_VS : DisconnectArguments
    {
        /// <summary>
        /// VS Only: the projects selected in the UI.
        /// </summary>
        public IList<IVsHierarchy> Projects { get; set; }
    }
}
