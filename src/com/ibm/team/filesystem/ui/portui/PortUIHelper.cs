/*
 * Builds context menus for the port editor's pending-changes trees. A list of selected objects is
 * checked, then each PCTreeItem becomes a Wrapper, either its own or one built from the
 * PortEditorInput's repository, workspace and component. The set of distinct item types picks the
 * menu source: PortsUtil for a single port-specific type, otherwise the pending-changes control.
 * ContextMenuHelper merges those contributions into the element's menu, and a menu left empty is
 * removed. Smaller helpers find tree items by name or type and pull PCTreeItems out of
 * TreeViewItem headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.common.wrappers;
using System.Linq;
using com.ibm.team.foundation.ui.usercontrols;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.portui
{
    //
    // Helper class encapsulating ownership of some the logic for this ui
    class PortUIHelper
    {
        //
        // Returns true if the selection is homogenous and false if it is not
        internal static bool IsSelectionHomogenous(List<PCTreeItem> selection)
        {
            // Empty and single-item selections count as homogenous; for types [A, A, B] the loop
            // returns false at the third item.
            if (selection.Count <= 1)
                return true;
            PCTreeItemType type = selection[0].Type;
            foreach (PCTreeItem item in selection)
            {
                if (item.Type != type)
                    return false;
            }
            return true;
        }

        internal static void CreateContextMenuWithContributions(FrameworkElement frameWorkElement, List<object> selectedTreeItems, PortEditorInput input, AbstractPendingChangesControl peControl)
        {
            if (selectedTreeItems == null || selectedTreeItems.Count == 0)
            {
                return;
            }
            if (!IsValidSelectionForContextMenu(selectedTreeItems))
            {
                return;
            }

            // The two lists can differ in length: every PCTreeItem goes into selection, but only
            // items that yield a non-null wrapper go into wrappedInput.
            List<PCTreeItem> selection = new List<PCTreeItem>(selectedTreeItems.Count);
            List<object> wrappedInput = new List<object>(selectedTreeItems.Count);

            // A set, so a selection of three items of one type gives one entry, and
            // GetContributedMenuItem treats it as single-type.
            HashSet<PCTreeItemType> types = new HashSet<PCTreeItemType>();

            foreach (object item in selectedTreeItems)
            {
                PCTreeItem treeItem = item as PCTreeItem;
                if (treeItem != null)
                {
                    types.Add(treeItem.Type);

                    // An item's own Wrapper wins; CreateWrapper is only the fallback and may
                    // return null.
                    Wrapper wrapper = treeItem.Wrapper ?? CreateWrapper(treeItem, input);
                    
                    if (wrapper != null)
                    {
                        wrappedInput.Add(wrapper);
                    }
                    selection.Add(treeItem);
                }
            }

            // The result may be null when PortsUtil contributes nothing for a port type.
            ContributedMenuItem[] items = GetContributedMenuItem(frameWorkElement, types, selection, input, peControl);
            
            ContextMenu menu = frameWorkElement.ContextMenu;

            if (menu == null)
            {
                menu = new ContextMenu();
                frameWorkElement.ContextMenu = menu;
            }
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(frameWorkElement, wrappedInput), items, menu);

            // Dropping an empty menu leaves the element with no context menu rather than an empty
            // one.
            if (menu.Items == null || menu.Items.Count == 0)
            {
                frameWorkElement.ContextMenu = null;
            }
        }


        private static Wrapper CreateWrapper(PCTreeItem treeitem, PortEditorInput input)
        {     
            // Every fallback wrapper shares one component context built from the editor input,
            // with two workspace arguments passed as null.
            ComponentWrapper context = new ComponentWrapper(new WorkspaceWrapper(input.RepositoryUrl, input.WorkspaceId, input.WorkspaceName, null, null), input.ComponentId, input.ComponentName);
            switch (treeitem.Type)
            {
                case PCTreeItemType.UNRESOLVED:
                    return new PcUnresolvedNodeWrapper(context, input.CopyFileArea);
                case PCTreeItemType.OUTGOING:
                    return new PcOutgoingNodeWrapper(context, input.CopyFileArea);
                case PCTreeItemType.LOCALCHANGE:
                    return GetChangeWrapper(treeitem, context, WrapperContext.LOCAL_CHANGE);
                case PCTreeItemType.CONFLICT:
                    return GetChangeWrapper(treeitem, context, WrapperContext.CONFLICT);
                case PCTreeItemType.LOCAL_CONFLICT:
                    return GetChangeWrapper(treeitem, context, WrapperContext.LOCAL_CONFLICT);
                case PCTreeItemType.CHANGE_OUTGOING:
                    return GetChangeWrapper(treeitem, context, WrapperContext.PC_CHANGE_OUTGOING);
                case PCTreeItemType.OUTGOING_CHANGESET:
                    return GetChangeSetWrapper(treeitem, context, WrapperContext.PC_CS_OUTGOING);
                case PCTreeItemType.UNRESOLVED_FOLDER:
                    // A folder item whose handle is not an UnresolvedFolderSyncDTO breaks out of
                    // the switch and yields null.
                    if (treeitem.Handle is UnresolvedFolderSyncDTO)
                    {
                        UnresolvedFolderSyncDTO dto = treeitem.Handle as UnresolvedFolderSyncDTO;
                        PcUnresolvedFolderNodeWrapper wrapper = new PcUnresolvedFolderNodeWrapper(context, dto, input.CopyFileArea);
                        wrapper.ContextHint = WrapperContext.LOCAL_CHANGE;
                        return wrapper;
                    }
                    break;

                // Port specific wrappers.
                case PCTreeItemType.PENDING_PORT:
                    // Port item types already carry their wrapper as the handle; the as-cast
                    // yields null when the handle is some other type, and the caller then skips
                    // it.
                    return treeitem.Handle as PortWrapper;
                case PCTreeItemType.CURRENT_PORT:
                    return treeitem.Handle as CurrentPortWrapper;
                case PCTreeItemType.PORT_CHANGE_DETAIL:
                    return treeitem.Handle as ChangeDetailWrapper;
            }
            return null;
        }

        private static ContributedMenuItem[] GetContributedMenuItem(FrameworkElement frameworkElement, HashSet<PCTreeItemType> types, List<PCTreeItem> selection, PortEditorInput input, AbstractPendingChangesControl pcControl)
        {
            // Port-specific menus are used only when every selected item has the same port type;
            // mixed types, or any other single type, go to the control's own GetContributedMenu.
            if (types.Count == 1)
            {

                PCTreeItemType type = types.First();
                switch (type)
                {
                    case PCTreeItemType.CURRENT_PORT_FOLDER:
                    case PCTreeItemType.PENDING_PORT_FOLDER:
                    case PCTreeItemType.PORT_CHANGESET:
                    case PCTreeItemType.PENDING_PORT:
                    case PCTreeItemType.CURRENT_PORT:
                    case PCTreeItemType.PORT_CHANGE_ITEM:
                    case PCTreeItemType.PORT_CHANGE_PARENT:
                    case PCTreeItemType.PORT_CHANGE_DETAIL:
                    case PCTreeItemType.PORTED_CHANGES_FOLDER:
                    case PCTreeItemType.UNPORTED_CHANGES_FOLDER:
                    case PCTreeItemType.PORT_FOLDER:
                        // Passes the input's repository, workspace and component identity so the
                        // port actions can act on the right component.
                        List<ContributedMenuItem> items = PortsUtil.GetContributedMenuItems(type, selection, input.RepositoryUrl, input.WorkspaceId, input.WorkspaceName, input.ComponentId, input.ComponentName, pcControl);
                        if (items != null)
                            return items.ToArray();
                        return null;
                }
            }

            return pcControl.GetContributedMenu(frameworkElement, types, selection);
        }

        //
        // Creates a Change Set Wrapper
        private static ChangeSetWrapper GetChangeSetWrapper(PCTreeItem treeitem, ComponentWrapper componentWrapper, WrapperContext contextHint)
        {
            // Returns null when the handle is not a ChangeSetSyncDTO or no component context is
            // given.
            if (treeitem.Handle is ChangeSetSyncDTO)
            {
                ChangeSetSyncDTO changeSet = treeitem.Handle as ChangeSetSyncDTO;
                if (componentWrapper != null)
                {
                    List<WorkItemDataInChangeset> workItems = new List<WorkItemDataInChangeset>();
                    // A null or empty work item array yields an empty list, not null, for the
                    // wrapper.
                    if (changeSet.WorkItems != null && changeSet.WorkItems.Length > 0)
                    {
                        foreach (WorkItemSyncDTO item in changeSet.WorkItems)
                        {
                            WorkItemDataInChangeset newItem = new WorkItemDataInChangeset();
                            newItem.Summary = item.Label;
                            newItem.Id = item.Id;
                            newItem.WorkItemItemId = item.WorkItemItemId;
                            workItems.Add(newItem);
                        }
                    }
                    ChangeSetWrapper wrapper = new ChangeSetWrapper(componentWrapper, changeSet.ChangeSetItemId, changeSet.ChangeSetComment, changeSet.AuthorContributorItemId, changeSet.AuthorContributorName, changeSet.LastChangeFormattedDate, null, WrapperContext.JAZZ_NAVIGATOR, workItems);
                    wrapper.ContextHint = contextHint;
                    // The context hint given as an argument overrides the navigator context passed
                    // to the constructor, and the view hint marks the wrapper as coming from the
                    // port tree's outgoing change sets.
                    wrapper.ViewHint = WrapperViewContext.FROM_PT_OUTGOING_CHANGE_SET_TO_PT_CHANGE_SET;
                    return wrapper;
                }
            }
            return null;
        }

        // Only to be returned from populated trees for Get contributed Menu and launch query.
        private static Wrapper GetChangeWrapper(PCTreeItem treeitem, ComponentWrapper componentWrapper, WrapperContext contextHint)
        {
            object input = treeitem.Handle;
            // Each DTO kind is split into a file or folder wrapper by FilesystemClient.IsFile;
            // only file wrappers receive a name.
            if (componentWrapper != null && input != null)
            {
                Wrapper wrapper = null;
                if (input is LocalChangeSyncDTO)
                {
                    LocalChangeSyncDTO dto = input as LocalChangeSyncDTO;
                    if (FilesystemClient.IsFile(dto))
                    {
                        // Local changes use the target versionable id, while the conflict and
                        // change DTOs below use VersionableItemId.
                        wrapper = new FileItemWrapper(componentWrapper, dto.TargetVersionableItemId, dto.Name, null, dto);
                    }
                    else
                    {
                        wrapper = new FolderWrapper(componentWrapper, dto.TargetVersionableItemId, null, dto);
                    }
                }
                else if (input is ConflictSyncDTO)
                {
                    ConflictSyncDTO dto = input as ConflictSyncDTO;
                    if (FilesystemClient.IsFile(dto))
                    {
                        wrapper = new FileItemWrapper(componentWrapper, dto.VersionableItemId, dto.Name, null, dto);
                    }
                    else
                    {
                        wrapper = new FolderWrapper(componentWrapper, dto.VersionableItemId, null, dto);
                    }
                }
                else if (input is LocalConflictSyncDTO)
                {
                    LocalConflictSyncDTO dto = input as LocalConflictSyncDTO;
                    if (FilesystemClient.IsFile(dto))
                    {
                        wrapper = new FileItemWrapper(componentWrapper, dto.VersionableItemId, dto.Name, null, dto);
                    }
                    else
                    {
                        wrapper = new FolderWrapper(componentWrapper, dto.VersionableItemId, null, dto);
                    }
                }
                else if (input is ChangeSyncDTO)
                {
                    ChangeSyncDTO dto = input as ChangeSyncDTO;
                    if (FilesystemClient.IsFile(dto))
                    {
                        // Change DTOs supply their name through VersionableName rather than Name.
                        wrapper = new FileItemWrapper(componentWrapper, dto.VersionableItemId, dto.VersionableName, null, dto);
                    }
                    else
                    {
                        wrapper = new FolderWrapper(componentWrapper, dto.VersionableItemId, null, dto);
                    }
                }
                wrapper.ContextHint = contextHint;
                wrapper.ViewHint = WrapperViewContext.FROM_PT_OUTGOING_CHANGE_SET_TO_PT_CHANGE_SET;
                return wrapper;
            }
            return null;
        }

        /// <summary>
        /// This overload contributes nothing: clearing the items sets the count to zero, so the
        /// check below always removes the menu from the element.
        /// </summary>
        internal static void CreateContextMenuWithContributions(FrameworkElement frameWorkElement, List<PCTreeItem> selection, PortEditorInput input)
        {
            ContextMenu menu = frameWorkElement.ContextMenu;
            if (menu == null)
            {
                menu = new ContextMenu();
                frameWorkElement.ContextMenu = menu;
            }
            menu.Items.Clear();

            if (menu.Items == null || menu.Items.Count == 0)
            {
                frameWorkElement.ContextMenu = null;
            }
        }

        /// <summary>
        /// Searches only the top-level items and returns the first whose Name matches childName by
        /// ordinal, case-sensitive string equality; null when the tree is null or nothing matches.
        /// </summary>
        public static PCTreeItem GetChildInTree(CustomTreeView treeView, string childName)
        {
            if(treeView != null && treeView.Items != null)
            {
                foreach(object item in treeView.Items)
                {
                    if(item is PCTreeItem)
                    {
                        PCTreeItem treeItem = item as PCTreeItem;
                        if(treeItem.Name.Equals(childName))
                        {
                            return treeItem;
                        }
                    }
                }
            }
            return null;
        }

        public static PCTreeItem GetChildOfType(PCTreeItem parent, PCTreeItemType childType)
        {
            // Walks the parent's children and returns the first of the requested type, or null.
            foreach (PCTreeItem child in parent)
            {
                if (child.Type == childType) return child;
            }
            return null;
        }

        public static List<PCTreeItem> GetSelectedItems(List<TreeViewItem> treeViewItems)
        {
            List<PCTreeItem> selection = new List<PCTreeItem>(treeViewItems.Count);
            foreach (TreeViewItem item in treeViewItems)
            {
                // TreeViewItems whose header is not a PCTreeItem are dropped, so the result can be
                // shorter than the input.
                if (item.HasHeader && item.Header is PCTreeItem)
                {
                    PCTreeItem treeItem = item.Header as PCTreeItem;
                    selection.Add(treeItem);
                }
            }
            return selection;
        }

        private static bool IsValidSelectionForContextMenu(IList selection)
        {
            bool anyValid = false;
            // A null or empty selection is invalid.
            if(selection != null && selection.Count > 0)
            {
                foreach(Object o in selection)
                {
                    // One invalid element rejects the whole selection: a list holding a PCTreeItem
                    // and a NoChangesToDisplayTreeItem returns false.
                    if(!(o is PCTreeItem)
                       || (o is NoChangesToDisplayTreeItem))
                    {
                        //Not valid selection...
                        return false;
                    }
                }
                anyValid = true;
            }
            return anyValid;
        }
    }
}
