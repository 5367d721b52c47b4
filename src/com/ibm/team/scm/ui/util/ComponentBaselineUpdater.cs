using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Brings the cached components of a workspace (with their current baselines) up to date
    /// after new baselines were created, so the views that show them read the new ones.
    /// </summary>
    public static class ComponentBaselineUpdater
    {
        /// <summary>
        /// A workspace the registry does not hold is left alone.
        /// </summary>
        public static void UpdateBaselineInformation(string repositoryURL, string workspaceItemId)
        {
            WorkspaceWorkingCopy workspace = WorkspaceRegistry.DefaultInstance.GetWorkspace(repositoryURL, workspaceItemId);
            if (workspace != null)
            {
                WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null);
            }
        }
    }
}
