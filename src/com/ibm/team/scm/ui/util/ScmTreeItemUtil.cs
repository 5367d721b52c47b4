/*
 * Static helpers for an SCM tree view. They map item types to icon URIs through SCMImageCollection
 * and assign sort keys. They also locate stream, repository-group and workspace nodes by item id
 * and repository, comparing repositories with RepositoryComparer, and rename baseline labels on
 * matching component nodes. The workspace lookups first call FindWorkspaceGroup to get the node
 * for the workspace's parent repository, then scan only that node's children.
 */
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.util
{
    public class ScmTreeItemUtil
    {
        /// <summary>
        /// Picks a gif name per type and resolves it to a URI. STREAM and STREAM_NOT_CONNECTED
        /// share one icon, and DEFAULT or any unlisted type falls to the folder icon, so a name
        /// from the switch is always passed on rather than the initial empty string.
        /// </summary>
        public static System.Uri GetIconUri(ScmTreeItemType type)
        {
            String iconName = String.Empty;            
            System.Uri imageUri;
            switch (type)
            {
                case ScmTreeItemType.COMPONENT:
                    iconName = "compont_unld_obj.gif";
                    break;
                case ScmTreeItemType.STREAM:
                case ScmTreeItemType.STREAM_NOT_CONNECTED:
                    iconName = "stream_obj.gif";
                    break;
                case ScmTreeItemType.STREAMS:
                    iconName = "streams_obj.gif";
                    break;
                case ScmTreeItemType.WORKSPACE:
                    iconName = "workspace_obj.gif";
                    break;
                case ScmTreeItemType.WORKSPACE_GROUP:
                    iconName = "jazz-src-repo_obj.gif";
                    break;
                case ScmTreeItemType.COMPONENT_FOLDER:
                    iconName = "compts_obj.gif";
                    break;
                case ScmTreeItemType.DEFAULT:
                default:
                    iconName = "folder_obj.gif";
                    break;
            }

            imageUri = SCMImageCollection.GetImageUri(iconName);

            return imageUri;
        }

        /// <summary>
        /// Passes the caller's name straight to SCMImageCollection with no mapping or check.
        /// </summary>
        public static System.Uri GetIconUri(string iconName)
        {

            System.Uri imageUri = SCMImageCollection.GetImageUri(iconName);

            return imageUri;
        }

        /// <summary>
        /// Returns the first child node whose handle is a StreamWorkingCopy with the same ItemId
        /// and a repository RepositoryComparer considers equal, or null if none matches. Because
        /// both must match, an equal ItemId from another repository is not taken as a hit. Nodes of
        /// other kinds are skipped.
        /// </summary>
        public static ScmTreeItem FindStream(com.ibm.team.foundation.ui.TreeItem rootItem, StreamWorkingCopy stream)
        {
            String testId = stream.DTO.ItemId;
            IEnumerator<TreeItem> iter = rootItem.GetEnumerator();
            // Rewinds the enumerator before stepping through it with MoveNext.
            iter.Reset();
            while (iter.MoveNext())
            {
                ScmTreeItem node = iter.Current as ScmTreeItem;
                if (node != null && node.Handle is StreamWorkingCopy)
                {
                    StreamWorkingCopy hStream = node.Handle as StreamWorkingCopy;
                    if (hStream.DTO.ItemId.Equals(testId) &&
                        new RepositoryComparer().Equals(hStream.Repository, stream.Repository))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only inside the group node for workspace.Parent. If FindWorkspaceGroup finds no
        /// such group, it returns null without scanning anything.
        /// </summary>
        public static ScmTreeItem FindWorkspaceInMyWorkspaces(com.ibm.team.foundation.ui.TreeItem rootItem, WorkspaceWorkingCopy workspace)
        {
            String testId = workspace.DTO.ItemId;

            ScmTreeItem workspaceGroup = FindWorkspaceGroup(rootItem, workspace.Parent);

            if (workspaceGroup != null)
            {
                IEnumerator<TreeItem> iter = workspaceGroup.GetEnumerator();
                iter.Reset();
                while (iter.MoveNext())
                {
                    ScmTreeItem node = iter.Current as ScmTreeItem;
                    if (node != null && node.Handle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy hWs = node.Handle as WorkspaceWorkingCopy;
                        if (hWs.DTO.ItemId.Equals(testId) &&
                            new RepositoryComparer().Equals(hWs.Parent, workspace.Parent))
                        {
                            return node;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same matching as FindWorkspaceInMyWorkspaces but returns a position. Example:
        /// if the workspace is the third child of its group, the result is 2. On a miss the result
        /// is the number of children scanned, or 0 when the group itself is absent, so a miss
        /// cannot be told from a hit by the value alone.
        /// </summary>
        public static int FindWorkspaceIndexInMyWorkspaces(com.ibm.team.foundation.ui.TreeItem rootItem, WorkspaceWorkingCopy workspace)
        {
            String testId = workspace.DTO.ItemId;

            ScmTreeItem workspaceGroup = FindWorkspaceGroup(rootItem, workspace.Parent);
            int index = 0;
            if (workspaceGroup != null)
            {
                IEnumerator<TreeItem> iter = workspaceGroup.GetEnumerator();
                iter.Reset();
                while (iter.MoveNext())
                {
                    ScmTreeItem node = iter.Current as ScmTreeItem;
                    if (node != null && node.Handle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy hWs = node.Handle as WorkspaceWorkingCopy;
                        if (hWs.DTO.ItemId.Equals(testId) &&
                            new RepositoryComparer().Equals(hWs.Parent, workspace.Parent))
                        {
                            return index;
                        }
                    }
                    // Counts every child, including non-ScmTreeItem and non-workspace nodes, so
                    // the index is the position among all of the group's children. The increment
                    // comes after the match test, so a matching node returns its own position.
                    index++;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the first child whose handle is an ITeamRepository equal to repository under
        /// RepositoryComparer, or null if none is.
        /// </summary>
        public static ScmTreeItem FindWorkspaceGroup(com.ibm.team.foundation.ui.TreeItem rootItem, ITeamRepository repository)
        {
            IEnumerator<TreeItem> iter = rootItem.GetEnumerator();
            iter.Reset();
            while (iter.MoveNext())
            {
                ScmTreeItem node = iter.Current as ScmTreeItem;
                if (node != null && node.Handle is ITeamRepository)
                {
                    ITeamRepository hRepo = node.Handle as ITeamRepository;
                    if (new RepositoryComparer().Equals(hRepo, repository))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds SortAttribute from an optional group prefix plus the name. COMPONENT_FOLDER nodes
        /// get "1", while STREAM, STREAM_NOT_CONNECTED and WORKSPACE nodes get "2". Example: folder
        /// "Zeta" becomes "1Zeta" and stream "Alpha" becomes "2Alpha", so compared as strings the
        /// folder comes first. Other types use the bare name and leave GroupOrder unchanged.
        /// </summary>
        public static void SetSortAttribute(ScmTreeItem scmTreeItem)
        {
            switch (scmTreeItem.Type)
            {
                case ScmTreeItemType.COMPONENT:
                    scmTreeItem.SortAttribute = scmTreeItem.Name;
                    break;
                case ScmTreeItemType.STREAM:
                case ScmTreeItemType.STREAM_NOT_CONNECTED:
                    scmTreeItem.GroupOrder = "2";
                    scmTreeItem.SortAttribute = scmTreeItem.GroupOrder + scmTreeItem.Name;
                    break;
                case ScmTreeItemType.STREAMS:
                    scmTreeItem.SortAttribute = scmTreeItem.Name;
                    break;
                case ScmTreeItemType.WORKSPACE:
                    scmTreeItem.GroupOrder = "2";
                    scmTreeItem.SortAttribute = scmTreeItem.GroupOrder + scmTreeItem.Name;
                    break;
                case ScmTreeItemType.WORKSPACE_GROUP:
                    scmTreeItem.SortAttribute = scmTreeItem.Name;
                    break;
                case ScmTreeItemType.COMPONENT_FOLDER:
                    scmTreeItem.GroupOrder = "1";
                    scmTreeItem.SortAttribute = scmTreeItem.GroupOrder + scmTreeItem.Name;
                    break;
                default:
                    scmTreeItem.SortAttribute = scmTreeItem.Name;
                    break;
            }
        }

        /// <summary>
        /// Resets allItems and visits each ScmTreeItem. For each one it asks for child components
        /// matching the baseline's ComponentItemId. Components whose BaselineId equals the
        /// baseline's Id get newName, a refreshed label and a refreshed tooltip.
        /// </summary>
        public static void UpdateComponentsWithBaseline(IEnumerator<TreeItem> allItems, BaselineDTO baselineDTO, String newName)
        {
            allItems.Reset();
            while (allItems.MoveNext()) 
            {
                object o = allItems.Current;
                ScmTreeItem item = o as ScmTreeItem;
                if (item != null)
                {
                    List<ScmTreeItem> childComponents = item.FindAllChildComponentsMatchingId(baselineDTO.ComponentItemId);
                    foreach (ScmTreeItem treeItem in childComponents)
                    {
                        // Tests the outer item's handle, not the child's, so all matching
                        // components found under a ComponentFolderWorkingCopy item are left
                        // unchanged.
                        if (treeItem != null && !(item.Handle is ComponentFolderWorkingCopy))
                        {
                            ComponentWorkingCopy cwc = treeItem.Handle as ComponentWorkingCopy;
                            if(cwc.BaselineId == baselineDTO.Id){
                                cwc.BaselineName = newName;
                                // Re-applies the current name after BaselineName changes.
                                // DisplayName is then copied into the tree node's Name, and the
                                // tooltip is rebuilt to match.
                                cwc.SetName(cwc.Name);
                                treeItem.Name = cwc.DisplayName;
                                treeItem.SetTooltip();
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
