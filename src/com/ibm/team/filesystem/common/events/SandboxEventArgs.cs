/*
 * Defines EventArgs payloads for sandbox events: one wraps a SandboxWorkingCopy, the other holds
 * either tracked-workspace data or filter data.
 */
using System;

namespace com.ibm.team.filesystem.common.events
{
    public class SandboxEventArgs : EventArgs
    {
        public readonly SandboxWorkingCopy sandbox;

        public SandboxEventArgs(SandboxWorkingCopy sandbox)
        {
            this.sandbox = sandbox;
        }
    }

    public class SandboxWorkspaceActivityEventArgs : EventArgs
    {
        public readonly TrackedWorkspaceData trackedWorkspace;
        public readonly FilterStorageData filterData;

        /// <summary>
        /// Each constructor fills exactly one of the two readonly fields and leaves the other null,
        /// so a handler must check which one it received.
        /// </summary>
        public SandboxWorkspaceActivityEventArgs(String repositoryURI, String sandbox, String workspaceId)
        {
            this.trackedWorkspace = new TrackedWorkspaceData(sandbox, repositoryURI, workspaceId);
        }

        public SandboxWorkspaceActivityEventArgs(String sandbox, String[] components, int filter)
        {
            this.filterData = new FilterStorageData(sandbox, components, filter);
        }
    }
}
