#region Using Directives

using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.wrappers;
using System;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using FSDTO = com.ibm.team.filesystem.rest.client.patch;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>Represents a port task</summary>
    public class PortWrapper : Wrapper
    {
        /// <summary> uuId of this port task.</summary>
        public string PortItemId { get; private set; }

        /// <summary>Task description</summary>
        public string Description { get; private set; }

        /// <summary> The component that contains this port.</summary>
        public ComponentWrapper ComponentWrapper { get; private set; }
        /// <summary> Handle of the source change-set/baseline that this port is sourced from.</summary>
        public ChangeSetSyncDTO SourceChangeSet { get; private set; }


        /// <summary>
        /// Constructs a Port wrapper
        /// </summary>
        public PortWrapper(String portItemId, ComponentWrapper componentWrapper, String description, ChangeSetSyncDTO sourceChangeSet)
        {
            this.PortItemId = portItemId;
            this.ComponentWrapper = componentWrapper;
            this.SourceChangeSet = sourceChangeSet;
            this.Description = description;
        }

        /// <summary>
        /// Throws if the component wrapper is null.
        /// </summary>
        public override string RepositoryURL
        {
            get { return this.ComponentWrapper.RepositoryURL; }
        }

        /// <summary>A workspace wrapper</summary>
        public WorkspaceWrapper Workspace { get { return ComponentWrapper.WorkspaceWrapper; } }

    }
}
