using System;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.preferences;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Records the workspaces the user tracks in a sandbox (without loading them) in the sandbox
    /// history, so that they are shown again the next time the sandbox is used. It starts
    /// listening when DefaultInstance is first read.
    /// </summary>
    public class WorkspaceTracker
    {
        private static readonly Object lockInstance = new Object();
        private static WorkspaceTracker instance = null;

        private WorkspaceTracker()
        {
            FilesystemEventMediator.DefaultInstance.TrackWorkspace += OnTrackWorkspace;
            FilesystemEventMediator.DefaultInstance.DoNotTrackWorkspace += OnDoNotTrackWorkspace;
        }

        public static WorkspaceTracker DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceTracker();
                    }
                }
                return instance;
            }
        }

        private void OnTrackWorkspace(Object sender, SandboxWorkspaceActivityEventArgs e)
        {
            if (e.trackedWorkspace != null)
            {
                SandboxHistoryPersistenceManager.DefaultInstance.AddTrackedWorkspaceToSandbox(e.trackedWorkspace);
            }
        }

        private void OnDoNotTrackWorkspace(Object sender, SandboxWorkspaceActivityEventArgs e)
        {
            if (e.trackedWorkspace != null)
            {
                SandboxHistoryPersistenceManager.DefaultInstance.RemoveTrackedWorkspaceFromSandbox(e.trackedWorkspace);
            }
        }
    }
}
