/*
 * Answers whether the cached sync view reports unresolved changes, either anywhere or for a single
 * component. Both checks walk every workspace and every component of a SyncViewDTO. A component
 * counts as unresolved when its Unresolved array is non-null and non-empty. A missing sync view or
 * a missing workspaces array gives false. The parameterless forms read the view from SyncCache.
 */
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.util
{
    public class PendingChangesUtil
    {
        public static bool HasUnresolvedChanges()
        {
            return PendingChangesUtil.HasUnresolvedChanges(com.ibm.team.filesystem.client.SyncCache.Instance.GetSyncView());
        }

        /// <summary>
        /// Stops at the first component with unresolved changes; the order of the workspaces does
        /// not affect the result.
        /// </summary>
        public static bool HasUnresolvedChanges(SyncViewDTO syncViewDto)
        {
            if (syncViewDto == null)
            {
                return false;
            }

            WorkspaceSyncDTO[] workspaces = syncViewDto.Workspaces;
            if (workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in workspaces)
                {
                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.Unresolved != null && component.Unresolved.Length > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the component with the specified component item id has any unresolved changes.
        /// The result is only accurate for the time the sync view was affective.
        /// </summary>
        /// <returns>Returns true if the specified component has unresolved changes.</returns>
        public static bool ComponentHasUnresolvedChanges(string componentItemId)
        {
            SyncViewDTO syncViewDto = com.ibm.team.filesystem.client.SyncCache.Instance.GetSyncView();
            if (syncViewDto == null)
            {
                return false;
            }

            WorkspaceSyncDTO[] workspaces = syncViewDto.Workspaces;
            if (workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in workspaces)
                {
                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        // The match is plain string equality on the component's item id. If the
                        // component appears in several workspaces, unresolved changes in any one
                        // of them return true.
                        if (component.ComponentItemId.Equals(componentItemId))
                        {
                            if (component.Unresolved != null && component.Unresolved.Length > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
