/*
 * Converts selected tree items into the artifact objects that filesystem operations take. Each
 * list method walks the items in order and switches on item type. Container items, meaning a
 * component's unresolved node or an unresolved folder, expand into one artifact per conflict,
 * local conflict or work item they hold. Items that already are such an element convert directly,
 * and other types are skipped. The structural-conflict method filters the output of the conflict
 * method, and the check-in method builds one artifact for the component above the first item.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.util
{
    public class TreeItemsToArtifactsUtil
    {
        /// <summary>
        /// Populates a list of ConflictArtifact objects corresponding to each of the provided tree items
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static List<ConflictArtifact> TreeItemToConflictArtifact(List<PCTreeItem> treeitems)
        {
            // Output follows input order: an unresolved node adds the conflicts of all its
            // unresolved folders, an unresolved folder adds its own, and a conflict item adds
            // itself. An empty input, or one without conflicts, gives an empty list, not null.
            List<ConflictArtifact> artifacts = new List<ConflictArtifact>();

            foreach (PCTreeItem item in treeitems)
            {
                if (item.Type == PCTreeItemType.UNRESOLVED)
                {
                    ComponentArtifact containingComponent = item.ToArtifact() as ComponentArtifact;
                    // The unresolved node is expanded through its component DTO, and each conflict
                    // is paired with that component artifact.
                    foreach (UnresolvedFolderSyncDTO unresFolders in containingComponent.component.Unresolved)
                    {
                        if (unresFolders.Conflicts != null)
                        {
                            foreach (ConflictSyncDTO conflict in unresFolders.Conflicts)
                            {
                                artifacts.Add(new ConflictArtifact(containingComponent, conflict));
                            }
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.UNRESOLVED_FOLDER)
                {
                    UnresolvedFolderArtifact unresFolder = item.ToArtifact() as UnresolvedFolderArtifact;
                    if (unresFolder.conflicts != null)
                    {
                        foreach (ConflictSyncDTO conflict in unresFolder.conflicts)
                        {
                            // A folder's conflicts are tied to the folder's component artifact,
                            // not to the folder itself.
                            artifacts.Add(new ConflictArtifact(unresFolder.componentArtifact, conflict));
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.CONFLICT)
                {
                    artifacts.Add(item.ToArtifact() as ConflictArtifact);
                }
            }

            return artifacts;
        }

        /// <summary>
        /// Populates a list of LocalConflictArtifact objects corresponding to each of the provided tree items
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static List<LocalConflictArtifact> TreeItemToLocalConflictArtifact(List<PCTreeItem> treeitems)
        {
            // Same walk as TreeItemToConflictArtifact, but it reads the LocalConflicts and
            // localConflicts lists and takes LOCAL_CONFLICT items directly.
            List<LocalConflictArtifact> artifacts = new List<LocalConflictArtifact>();

            foreach (PCTreeItem item in treeitems)
            {
                if (item.Type == PCTreeItemType.UNRESOLVED)
                {
                    ComponentArtifact containingComponent = item.ToArtifact() as ComponentArtifact;
                    foreach (UnresolvedFolderSyncDTO unresFolders in containingComponent.component.Unresolved)
                    {
                        if (unresFolders.LocalConflicts != null)
                        {
                            foreach (LocalConflictSyncDTO localConflict in unresFolders.LocalConflicts)
                            {
                                artifacts.Add(new LocalConflictArtifact(containingComponent, localConflict));
                            }
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.UNRESOLVED_FOLDER)
                {
                    UnresolvedFolderArtifact unresFolder = item.ToArtifact() as UnresolvedFolderArtifact;
                    if (unresFolder.localConflicts != null)
                    {
                        foreach (LocalConflictSyncDTO localConflict in unresFolder.localConflicts)
                        {
                            artifacts.Add(new LocalConflictArtifact(unresFolder.componentArtifact, localConflict));
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.LOCAL_CONFLICT)
                {
                    artifacts.Add(item.ToArtifact() as LocalConflictArtifact);
                }
            }

            return artifacts;
        }

        /// <summary>
        /// Populates a list of ConflictArtifact objects corresponding to each of the provided tree items that are Structural Conflicts
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static List<ConflictArtifact> TreeItemToStructuralConflictArtifact(List<PCTreeItem> treeitems)
        {
            // Builds the full conflict list first and keeps only the entries that TreeItemsUtil
            // reports as structural, so an unresolved node or folder contributes only its
            // structural conflicts.
            List<ConflictArtifact> tempList = TreeItemToConflictArtifact(treeitems);
            List<ConflictArtifact> conflicts = new List<ConflictArtifact>();

            foreach(ConflictArtifact art in tempList)
            {
                if(TreeItemsUtil.IsStructuralConflict(art.conflict))
                {
                    conflicts.Add(art);
                }
            }
            return conflicts;
        }



        /// <summary>
        /// Creates a check in artifact from tree items and a change set sync DTO.  
        /// The tree items only need to be at most one UnresolvedFolderSyncDTO and however many Local change sync DTO's we want
        /// </summary>
        /// <param name="treeitems"></param>
        /// <param name="changeSetDTO"></param>
        /// <param name="newChangeSet"></param>
        /// <returns></returns>
        public static CheckInArtifact TreeItemToCheckInArtifact(List<PCTreeItem> treeitems, ChangeSetSyncDTO changeSetDTO, bool newChangeSet)
        {
            // Only the first item is used to find the owning component, so the list must not be
            // empty; null is returned when that item has no COMPONENT ancestor.
            PCTreeItem compItem = treeitems[0].FindParent(PCTreeItemType.COMPONENT);
            if (compItem == null)
            {
                return null;
            }

            ComponentArtifact containingComponent = compItem.ToArtifact() as ComponentArtifact;

            // A lone UNRESOLVED item takes the constructor without a local-change list, passing
            // true; any other selection collects local changes instead.
            if (treeitems.Count == 1 && treeitems[0].Type == PCTreeItemType.UNRESOLVED)
            {
                return new CheckInArtifact(containingComponent, changeSetDTO, true, newChangeSet);
            }
            else
            {
                List<LocalChangeSyncDTO> localChanges = new List<LocalChangeSyncDTO>();
                
                foreach (PCTreeItem item in treeitems)
                {
                    // Local changes are gathered in input order from unresolved folders and
                    // local-change items, and items of any other type add nothing.
                    if (item.Type == PCTreeItemType.UNRESOLVED_FOLDER)
                    {
                        // The DTO is read from Handle rather than through ToArtifact; a folder
                        // whose LocalChanges is null adds nothing.
                        UnresolvedFolderSyncDTO unresFolder = item.Handle as UnresolvedFolderSyncDTO;
                        if (unresFolder.LocalChanges != null)
                        {
                            localChanges.AddRange(unresFolder.LocalChanges);
                        }
                    }
                    else if (item.Type == PCTreeItemType.LOCALCHANGE)
                    {
                        LocalChangeSyncDTO localChange = item.Handle as LocalChangeSyncDTO;
                        localChanges.Add(localChange);
                    }
                }

                return new CheckInArtifact(containingComponent, localChanges, changeSetDTO, newChangeSet);
            }
        }

        /// <summary>
        /// Populates a list of WorkItemArtifact objects corresponding to each of the provided tree items
        /// </summary>
        /// <param name="treeitems"></param>
        /// <returns></returns>
        public static List<WorkItemArtifact> TreeItemToWorkItemArtifact(List<PCTreeItem> treeitems)
        {
            // Outgoing and suspended change-set items expand into one artifact per linked work
            // item, and a null WorkItems list adds nothing. WORKITEM items convert directly, and
            // other types are skipped.
            List<WorkItemArtifact> artifacts = new List<WorkItemArtifact>();

            foreach (PCTreeItem item in treeitems)
            {
                if (item.Type == PCTreeItemType.OUTGOING_CHANGESET ||
                    item.Type == PCTreeItemType.OUTGOING_CHANGESET || 
                    item.Type == PCTreeItemType.OUTGOING_CHANGESET ||
                    item.Type == PCTreeItemType.SUSPENDED_CHANGESET)
                {
                    ChangeSetArtifact changeSet = item.ToArtifact() as ChangeSetArtifact;
                    if (changeSet.changeSet.WorkItems != null)
                    {
                        foreach (WorkItemSyncDTO workItem in changeSet.changeSet.WorkItems)
                        {
                            artifacts.Add(new WorkItemArtifact(changeSet, workItem));
                        }
                    }
                }
                else if (item.Type == PCTreeItemType.WORKITEM)
                {
                    artifacts.Add(item.ToArtifact() as WorkItemArtifact);
                }
            }
            return artifacts;
        }
    }
}
