using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    /// <summary>
    /// What the change flow target wizard works on: the workspace, or the components of it, whose
    /// flow target is changed, the repository of that workspace, the repository the new target is
    /// searched in, and the target that was set before.
    /// </summary>
    public class FlowTargetInputObject
    {
        /// <summary>
        /// True when the flow target of the workspace itself is changed, false when the flow
        /// targets of ComponentToChange are changed.
        /// </summary>
        public bool WorkspaceToBeChanged { get; set; }

        public WorkspaceSyncDTO WorkspaceToChange { get; set; }

        public List<ComponentSyncDTO> ComponentToChange { get; set; }

        /// <summary>
        /// The workspace whose flow target (or whose components' flow targets) is changed.
        /// </summary>
        public string ActiveWorkspaceItemId { get; set; }

        public ITeamRepository SourceRepository { get; set; }

        /// <summary>
        /// The repository the new flow target is searched in.
        /// </summary>
        public ITeamRepository TargetRepository { get; set; }

        /// <summary>
        /// True when a flow target was set before the change; OldTargetRepository is then its
        /// repository.
        /// </summary>
        public bool WasTargetSet { get; set; }

        public ITeamRepository OldTargetRepository { get; set; }
    }
}
