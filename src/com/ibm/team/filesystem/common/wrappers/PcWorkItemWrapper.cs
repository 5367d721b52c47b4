/*
 * Holds a work item from sync data together with its change set, its component and a non-empty CFA
 * string, for the local-change view. The repository URL and workspace id are read through the
 * component. The work item DTO and change set are returned exactly as they were passed in.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class PcWorkItemWrapper : Wrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly ChangeSetWrapper changesetWrapper;
        private readonly WorkItemSyncDTO workItemSyncDTO;
        private readonly string cfa;

        public PcWorkItemWrapper(ComponentWrapper componentWrapper, ChangeSetWrapper changesetWrapper, WorkItemSyncDTO wiDTO, string cfa)
        {
            // All four arguments are checked, and the DTO's assertion label uses the field name
            // rather than the parameter name.
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNull("changesetWrapper", changesetWrapper);
            Wrapper.AssertNotNull("workItemSyncDTO", wiDTO);
            Wrapper.AssertNotNullOrEmpty("CFA", cfa);
            this.componentWrapper = componentWrapper;
            this.changesetWrapper = changesetWrapper;
            this.workItemSyncDTO = wiDTO;
            this.cfa = cfa;
            ViewHint = WrapperViewContext.LOCALCHANGE;
        }

        public string CFA { get { return cfa; } }
 
        public override string RepositoryURL { get { return componentWrapper.RepositoryURL; } }
        public string WorkspaceItemID { get { return componentWrapper.WorkspaceId; } }
        public WorkItemSyncDTO WorkItemSyncDTO{ get { return workItemSyncDTO; } }
        public ChangeSetWrapper ChangeSetWrapper {get{ return changesetWrapper;}}
    }
}
