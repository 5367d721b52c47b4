using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// The workspace/stream picker over the workspaces and streams of one repository, given by its
    /// URL; with streamsOnly it offers streams only. Selection is the picked entry.
    /// </summary>
    public class StreamPickerDialog : WorkspaceStreamPickerDialog
    {
        public StreamPickerDialog(string repositoryUrl, bool streamsOnly)
            : base(null, new WorkspaceStreamPickerDataContext(TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl), false, streamsOnly, false))
        {
        }

        /// <summary>
        /// The picker over the streams only.
        /// </summary>
        public StreamPickerDialog(string repositoryUrl)
            : this(repositoryUrl, true)
        {
        }

        public BasicWorkspaceDetails Selection
        {
            get { return SelectedWorkspace; }
        }
    }
}
