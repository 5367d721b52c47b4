using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.ui
{
    /// <summary>
    /// Manage all the class to be exposed outside code
    /// </summary>
    [ComVisible(true)]
    [Guid("745EE0CF-D25D-4fbc-9F8B-65375DC9875D")]
    public interface ITeamArtifactUIProvider
    {
        /// <summary>
        /// This API brings the UI Window as well as activates all the necessary modules of UI 
        /// </summary>
        void ShowTeamArtifactsToolWindow();
    }
}
