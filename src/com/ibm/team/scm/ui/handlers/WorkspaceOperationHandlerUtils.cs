/*
 * Answers questions about one workspace's state from the cached sync view. Each public check
 * fetches the view from SyncCache, finds the entry whose item id matches the workspace, and scans
 * that entry's components for a non-empty list of the relevant kind. A missing view, a missing
 * workspace list, no matching entry, or a matching entry without components all give false.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.handlers
{
    public class WorkspaceOperationHandlerUtils
    {

        /// <summary>
        /// True when any component of the workspace has at least one active change set, outgoing or
        /// incoming.
        /// </summary>
        public static bool HasActiveChangeSets(WorkspaceWorkingCopy workspace)
        {

            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceDTO in syncView.Workspaces)
            {
                // Entries for other workspaces are skipped by item id.
                if (!workspaceDTO.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    continue;
                }

                // A matching entry with no components ends the search with false instead of moving
                // on to later entries.
                if (workspaceDTO.Components == null)
                {
                    return false;
                }

                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    
                    ChangeSetSyncDTO[] syncDTOs = componentDTO.OutgoingChangeSetsAfterBasis;
                    // Outgoing change sets are checked first, and incoming ones are scanned only
                    // when no outgoing set is active. A component with outgoing [inactive] and
                    // incoming [active] therefore returns true.
                    bool foundActiveChangeSets = AreThereActiveChangeSets(syncDTOs);

                    if (!foundActiveChangeSets) {
                        syncDTOs = componentDTO.IncomingChangeSetsAfterBasis;
                        foundActiveChangeSets = AreThereActiveChangeSets(syncDTOs);
                    }

                    if (foundActiveChangeSets) {
                        return true;
                    }
                    
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as one change set is active; null or empty arrays give false, so a
        /// component holding only inactive change sets counts as having none.
        /// </summary>
        private static bool AreThereActiveChangeSets(ChangeSetSyncDTO[] dtos)
        {
            if (dtos == null || dtos.Length == 0)
            {
                return false;
            }

            foreach (ChangeSetSyncDTO dto in dtos)
            {
                if (dto.IsActive)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasUnresolvedChanges(WorkspaceWorkingCopy workspace)
        {

            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView ==  null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceDTO in syncView.Workspaces)
            {
                if (!workspaceDTO.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    continue;
                }

                if (workspaceDTO.Components == null)
                {
                    return false;
                }

                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    // Any unresolved entry in any component is enough; the count does not matter.
                    if (ContainsElements(componentDTO.Unresolved)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HasOutgoingChanges(WorkspaceWorkingCopy workspace)
        {

            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView ==  null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceDTO in syncView.Workspaces)
            {
                if (!workspaceDTO.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    continue;
                }

                if (workspaceDTO.Components == null)
                {
                    return false;
                }

                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    // Here the mere presence of change sets is enough, active or not, unlike
                    // HasActiveChangeSets.
                    if (ContainsElements(componentDTO.OutgoingChangeSetsAfterBasis)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HasIncomingChanges(WorkspaceWorkingCopy workspace)
        {

            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceDTO in syncView.Workspaces)
            {
                if (!workspaceDTO.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    continue;
                }

                if (workspaceDTO.Components == null)
                {
                    return false;
                }

                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    // Same presence test, applied to incoming change sets after the basis.
                    if (ContainsElements(componentDTO.IncomingChangeSetsAfterBasis)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HasSuspendedChanges(WorkspaceWorkingCopy workspace)
        {

            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView ==  null || syncView.Workspaces == null)
            {
                return false;
            }

            foreach (WorkspaceSyncDTO workspaceDTO in syncView.Workspaces)
            {
                if (!workspaceDTO.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    continue;
                }

                if (workspaceDTO.Components == null)
                {
                    return false;
                }

                foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                {
                    // Same presence test, applied to suspended items.
                    if (ContainsElements(componentDTO.Suspended)) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Shared presence test; the DTO arrays are passed in as object arrays through array
        /// covariance.
        /// </summary>
        private static bool ContainsElements(Object[] elements)
        {
            return elements != null && elements.Length > 0;
        }

    }
}
