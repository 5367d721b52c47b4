/*
 * Bundles a share result with its workspace; both are set once in the constructor and read when
 * the share completes.
 */
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.scm;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    class ShareResultWithWorkspace
    {
        internal ShareResultDTO ShareResult { get; private set; }

        /// <summary>
        /// The workspace from the share call if sharing updated it, otherwise the one chosen in the
        /// wizard.
        /// </summary>
        internal Workspace Workspace { get; private set; }

        public ShareResultWithWorkspace(ShareResultDTO dto, Workspace workspace)
        {
            ShareResult = dto;
            Workspace = workspace;
        }
    }
}
