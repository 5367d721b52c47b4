/*
 * Answers whether one loaded component has unresolved, outgoing, conflicting or incoming changes
 * by reading the cached sync view from SyncCache; no server call is made, so each answer reflects
 * what the cache held at the moment of the call. Every public method walks the same path: it finds
 * the workspace entry whose item id equals the component's parent item id, then the component
 * entry with the component's own item id, and inspects one or more of that entry's change arrays.
 * A missing sync view, workspace list or component list, or a component that is not found, is
 * reported as false.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client;


namespace com.ibm.team.scm.ui.handlers
{
    public class CheckLoadedComponentChangesUtility
    {
        // Check if a loaded component has unresolved changes
        public static bool HasUnresolvedChanges(ComponentWorkingCopy compWC)
        {
            // The cached view is fetched once per call; a null view or a null workspace list means
            // nothing is known, which is reported as false.
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
                return false;

            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                // Workspaces are matched on compWC.Parent.ItemId, so the component must be looked
                // up through its parent; a later matching entry is searched only when an earlier
                // one lacked the component.
                if (workspace.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    // A matching workspace with no component list ends the search at once, even if
                    // a later workspace entry would also match.
                    if (workspace.Components == null)
                        return false;

                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.ComponentItemId.Equals(compWC.ItemId))
                        {
                            // The first matching component decides the result: true only when
                            // Unresolved is non-null and has at least one element.
                            return ContainsElements(component.Unresolved);
                        }
                    }
                }
            }
            return false;
        }

        // Check if a loaded component has outgoing changes
        public static bool HasOutgoingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
                return false;

            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                if (workspace.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspace.Components == null)
                        return false;

                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.ComponentItemId.Equals(compWC.ItemId))
                        {
                            // Outgoing means change sets after the basis; a null or empty array
                            // gives false.
                            return ContainsElements(component.OutgoingChangeSetsAfterBasis);
                        }
                    }
                }
            }
            return false;
        }

        // Check if a loaded component has unresolved or outgoing conflicting changes
        public static bool HasConflictingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
                return false;

            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                if (workspace.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspace.Components == null)
                        return false;

                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.ComponentItemId.Equals(compWC.ItemId))
                        {
                            // Outgoing change sets are searched first, through each change folder
                            // down to single changes; one change flagged PotentialConflict is
                            // enough to return true. Null Changes lists at either level are
                            // skipped.
                            if (ContainsElements(component.OutgoingChangeSetsAfterBasis))
                            {
                                foreach (ChangeSetSyncDTO changeset in component.OutgoingChangeSetsAfterBasis)
                                {
                                    if (changeset.Changes != null)
                                    {
                                        foreach (ChangeFolderSyncDTO change in changeset.Changes)
                                        {
                                            if (change.Changes != null)
                                            {
                                                foreach (ChangeSyncDTO c in change.Changes)
                                                {
                                                    if (c.PotentialConflict)
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A folder whose Conflicts is non-null returns true, whatever its
                            // length. When Unresolved is null or empty the method returns false at
                            // once, without searching later workspaces; when it has entries but
                            // none with Conflicts, the loops go on and end at the final false.
                            if (ContainsElements(component.Unresolved))
                            {
                                foreach (UnresolvedFolderSyncDTO unresolvedFolders in component.Unresolved)
                                {
                                    if (unresolvedFolders.Conflicts != null)
                                        return true;
                                }
                            }
                            else
                                return false;
                           
                        }
                    }
                }
            }
            return false;
        }

        // Check if a loaded component has incoming changes
        public static bool HasIncomingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();

            if (syncView == null || syncView.Workspaces == null)
                return false;

            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                if (workspace.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspace.Components == null)
                        return false;

                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        if (component.ComponentItemId.Equals(compWC.ItemId))
                        {
                            // Same test as ContainsElements, applied to
                            // IncomingChangeSetsAfterBasis and written inline.
                            if (component.IncomingChangeSetsAfterBasis != null && component.IncomingChangeSetsAfterBasis.Length > 0)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                            
                        }
                    }
                    // Once the matching workspace has been scanned without finding the component,
                    // this method returns false rather than looking at later workspace entries as
                    // the other checks do.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Shared emptiness test for the change arrays: null and zero-length both count as no
        /// elements.
        /// </summary>
        private static bool ContainsElements(object[] elements)
        {
            return elements != null && elements.Length > 0;
        }
    }
}
