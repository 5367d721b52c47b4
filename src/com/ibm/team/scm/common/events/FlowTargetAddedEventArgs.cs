/*
 * Event data carrying only a workspace item id, exposed as a public readonly field.
 */
namespace com.ibm.team.scm.common.events
{
    using System;

    public class FlowTargetAddedEventArgs : EventArgs
    {
        public readonly string workspaceItemId;

        public FlowTargetAddedEventArgs(string workspaceItemId)
        {
            this.workspaceItemId = workspaceItemId;
        }
    }
}
