#region Using Directives

using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>Represents the overall status of a <see cref="PortWrapper"/> </summary>
    public class CurrentPortWrapper :  PortWrapper
    {
        /// <summary>Handle of the target change-set/baseline of this port.</summary>
        public ChangeSetSyncDTO TargetChangeSet { get; private set; }

        /// <summary>List of change items to port</summary>
        public PortChangeWrapper[] Changes { get; private set; }

        /// <summary>Constructs a CurrentPortWrapper</summary>
        public CurrentPortWrapper(String portItemId, ComponentWrapper componentWrapper, ChangeSetSyncDTO sourceChangeSet,
                                    ChangeSetSyncDTO targetChangeSet, PortChangeWrapper[] changes) : base(portItemId, componentWrapper, null, sourceChangeSet)
        {
            // The changes array is stored as given, not copied.
            this.TargetChangeSet = targetChangeSet;
            this.Changes = changes;
        }
    }
}
