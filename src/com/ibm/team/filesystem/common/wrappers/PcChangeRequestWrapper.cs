/*
 * Pairs a change set with one OSLC link to a change request, as a node shown in the synchronize
 * view.
 */
#region Using Directives

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client.sync;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>A node that represents a change request linked to a change set</summary>
    public class PcChangeRequestWrapper : Wrapper
    {
        private readonly ChangeSetWrapper changesetWrapper;
        private readonly OslcLinkDTO oslcLinkDTO;

        /// <summary>
        /// Both arguments are asserted non-null, and the view hint marks this node for the sync
        /// view.
        /// </summary>
        public PcChangeRequestWrapper(ChangeSetWrapper changesetWrapper, OslcLinkDTO oslcLinkDTO) : base()
        {
            AssertNotNull("changesetWrapper", changesetWrapper);
            AssertNotNull("oslcLinkDTO", oslcLinkDTO);
            this.changesetWrapper = changesetWrapper;
            this.oslcLinkDTO = oslcLinkDTO;
            ViewHint = WrapperViewContext.SYNC_VIEW;
        }

        /// <summary>
        /// The repository URL is the link's target URI, not the change set's repository.
        /// </summary>
        public override string RepositoryURL
        {
            get { return oslcLinkDTO.TargetUri; }
        }

        public ChangeSetWrapper ChangeSetWrapper
        {
            get { return changesetWrapper; }
        }

        public OslcLinkDTO OslcLinkDTO
        {
            get { return this.oslcLinkDTO; }
        }

    }
}
