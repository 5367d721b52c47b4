/*
 * Builds the right-click menu for component nodes in the SCM tree view. ExportComponentContextMenu
 * turns each selected tree item into a ComponentWrapper bound to its workspace, stream or
 * repository, and tags it with the TAN view hint. It then either fills a new ContextMenu itself,
 * when a missing hierarchical component is selected, or hands the wrappers to ContextMenuHelper.
 * On that framework path, CreateMenuItems accepts only TAN-tagged ComponentWrapper selections from
 * a CustomTreeView. Both paths end in CreateComponentContextMenu, which rereads the tree's current
 * selection and uses the private predicates to choose which rename, owner, lock, delete, baseline
 * and subcomponent commands to add.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.teamartifact.component
{
    /// <summary>
    /// Menu contribution for component nodes. Besides the instance hook CreateMenuItems, it offers
    /// a static entry point that a tree view's context-menu event can call directly.
    /// </summary>
    public class ComponentContextMenu : MenuContribution
    {
        /// <summary>
        /// Handles a context-menu request on the tree. Selected items that cannot be mapped to a
        /// component, or whose parent is of an unknown kind, are left out of the wrapper list
        /// rather than failing the whole menu.
        /// </summary>
        internal static void ExportComponentContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // The menu is opened before any items exist; items added below still appear in it, and
            // if none are added it is hidden at the end of the method.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            var selectedObjects = selectedTreeView.GetSelectedItems();

            List<ComponentWrapper> componentWrappers = new List<ComponentWrapper>();
            // Set when any selected item is a MissingComponentWorkingCopy; it decides below which
            // of the two menu-building paths is used.
            bool hasMissingHierarchicalComponents = false;

            foreach (object selectedObject in selectedObjects)
            {
                ScmTreeItem scmTreeItem = selectedObject as ScmTreeItem;

                ComponentWrapper componentWrapper = null;

                if (scmTreeItem != null)
                {
                    string componentUUID;
                    string componentName;
                    // The hierarchical interface is tested before the plain ComponentWorkingCopy
                    // type, so a handle matching both takes this branch and can flag a missing
                    // component.
                    if (scmTreeItem.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy componentWorkingCopy = scmTreeItem.Handle as IHierarchicalComponentWorkingCopy;
                        componentUUID = componentWorkingCopy.ItemId;
                        // A component without a name gets a label built by formatting
                        // ScmUIResources.ComponentUUID with its item id, so the wrapper never
                        // carries a null name from this branch.
                        componentName = componentWorkingCopy.Name ?? string.Format(ScmUIResources.ComponentUUID, componentWorkingCopy.ItemId);
                        if (componentWorkingCopy is MissingComponentWorkingCopy)
                        {
                            hasMissingHierarchicalComponents = true;
                        }
                    }
                    else if (scmTreeItem.Handle is ComponentWorkingCopy)
                    {
                        ComponentWorkingCopy componentWorkingCopy = scmTreeItem.Handle as ComponentWorkingCopy;
                        componentUUID = componentWorkingCopy.ItemId;
                        componentName = componentWorkingCopy.Name;
                    }
                    else
                    {
                        // Any other handle kind under the tree item is skipped entirely and adds
                        // nothing to the wrapper list.
                        continue;
                    }

                    WorkspaceWrapper workspaceWrapper = null;
                    // The parent node decides what the wrapper is bound to: a workspace, a stream,
                    // only a repository URI, or the workspace or stream found above a parent
                    // component.
                    if (scmTreeItem.Parent.Handle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy workspaceWorkingCopy = scmTreeItem.Parent.Handle as WorkspaceWorkingCopy;
                        workspaceWrapper = new WorkspaceWrapper(workspaceWorkingCopy.Parent.ConnectionInfo.RepositoryURI, workspaceWorkingCopy.DTO.ItemId, workspaceWorkingCopy.DTO.Name, workspaceWorkingCopy.DTO);
                        componentWrapper = new ComponentWrapper(workspaceWrapper, componentUUID, componentName);
                    }
                    else if (scmTreeItem.Parent.Handle is StreamWorkingCopy)
                    {
                        StreamWorkingCopy streamWorkingCopy = scmTreeItem.Parent.Handle as StreamWorkingCopy;
                        // The final true marks this wrapper as a stream;
                        // AreAllSelectedComponentsUnderWorkspace and
                        // AreAllSelectedComponentsUnderStream read that IsStream flag later.
                        workspaceWrapper = new WorkspaceWrapper(streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI, streamWorkingCopy.DTO.ItemId, streamWorkingCopy.DTO.Name, streamWorkingCopy.DTO, null, true);
                        componentWrapper = new ComponentWrapper(workspaceWrapper, componentUUID, componentName);
                    }
                    else if (scmTreeItem.Parent.Handle is ComponentFolderWorkingCopy)
                    {
                        ComponentFolderWorkingCopy folderWorkingCopy = scmTreeItem.Parent.Handle as ComponentFolderWorkingCopy;
                        // No WorkspaceWrapper is made here. Later predicates treat such a wrapper
                        // as under a workspace, never as under a stream.
                        componentWrapper = new ComponentWrapper(folderWorkingCopy.Repository.ConnectionInfo.RepositoryURI, componentUUID, componentName);
                    }
                    else if (scmTreeItem.Parent.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        // The selected item is a subcomponent. Its owning workspace or stream is
                        // found by walking up the tree.
                        IHierarchicalComponentWorkingCopy parentWorkingCopy = scmTreeItem.Parent.Handle as IHierarchicalComponentWorkingCopy;
                        Workspace parentWorkspace = parentWorkingCopy.Parent;
                        bool isStream = false;
                        bool foundParentWorkspace = false;
                        // The workspace ancestor is searched first, so if both kinds of ancestor
                        // exist the workspace wins and isStream stays false.
                        ScmTreeItem parentScmTreeItemOfTypeWorkspace = scmTreeItem.FindParentOfType(ScmTreeItemType.WORKSPACE);
                        if (parentScmTreeItemOfTypeWorkspace != null)
                        {
                            foundParentWorkspace = true;
                        }
                        else
                        {
                            ScmTreeItem parentScmTreeItemOfTypeStream = scmTreeItem.FindParentOfType(ScmTreeItemType.STREAM);
                            if (parentScmTreeItemOfTypeStream != null)
                            {
                                isStream = true;
                                foundParentWorkspace = true;
                            }
                        }
                        // A subcomponent with neither a workspace nor a stream above it produces
                        // no wrapper and is dropped from the menu.
                        if (!foundParentWorkspace)
                        {
                            continue;
                        }
                        // Id, name and DTO come from the parent component's Parent, not from the
                        // ancestor tree item found above. That ancestor search only decides
                        // isStream and whether to continue.
                        workspaceWrapper = new WorkspaceWrapper(parentWorkingCopy.Repository.ConnectionInfo.RepositoryURI, parentWorkspace.ItemId, parentWorkspace.Name, parentWorkspace, null, isStream);
                        componentWrapper = new ComponentWrapper(workspaceWrapper, componentUUID, componentName);
                    }
                }

                // componentWrapper stays null when the parent node matched none of the four kinds
                // above.
                if (componentWrapper != null)
                {
                    // The TAN hint is the marker that AllAreTanComponentObjects checks before
                    // CreateMenuItems contributes anything for these wrappers.
                    componentWrapper.ViewHint = WrapperViewContext.TAN;
                    componentWrappers.Add(componentWrapper);
                }
            }

            // With a missing component selected, the menu is built directly rather than through
            // ContextMenuHelper.
            if (hasMissingHierarchicalComponents)
            {
                // Create menu just for missing components
                List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                CreateComponentContextMenu(selectedTreeView, componentWrappers, menuItems);
                // Clearing keeps only the items built for this selection in the menu.
                contextMenu.Items.Clear();
                foreach (ContributedMenuItem menuItem in menuItems)
                {
                    contextMenu.Items.Add(menuItem);
                }
            }
            else
            {
                // Use standard framework function for generating context menu
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, componentWrappers), contextMenu);
            }

            // Both paths can yield no items, for example when every selected item was skipped. An
            // empty menu is hidden rather than shown blank.
            if (contextMenu.Items.Count == 0)
            {
                contextMenu.Visibility = Visibility.Hidden;
            }
            // Marking the event handled stops WPF from going on to open any other context menu for
            // the element.
            e.Handled = true;
        }

        /// <summary>
        /// Framework hook. It contributes only when the selection comes from a CustomTreeView and
        /// consists entirely of ComponentWrappers that all carry the TAN hint. If SelectedElements
        /// is not actually a ComponentWrapper array, the as-cast yields null and nothing is added.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(ComponentWrapper)) &&
                AllAreTanComponentObjects(((object[])selection.SelectedElements) as ComponentWrapper[]))
            {
                CreateComponentContextMenu(selection.ParentView as CustomTreeView,
                    ((object[])selection.SelectedElements) as ComponentWrapper[], result);
            }
        }

        /// <summary>
        /// A null or empty collection returns false, so an empty selection never gets the component
        /// menu.
        /// </summary>
        private static bool AllAreTanComponentObjects(ICollection<ComponentWrapper> wrappers)
        {
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            bool result = true;
            foreach (ComponentWrapper wrapper in wrappers)
            {
                // Every wrapper is visited, with no early exit. For hints TAN, TAN, other the
                // result goes true, true, false, and one non-TAN wrapper makes the whole answer
                // false.
                result &= wrapper.ViewHint.Equals(WrapperViewContext.TAN);
            }
            return result;
        }

        /// <summary>
        /// Central builder that appends items to result. It returns at once for an empty wrapper
        /// list, which also protects the First calls further down.
        /// </summary>
        private static void CreateComponentContextMenu(CustomTreeView selectedTreeView, ICollection<ComponentWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            if (wrappers.Count == 0)
            {
                return;
            }
            // Rename, change owner, port editor, access control and lock items are offered only
            // when exactly one wrapper exists.
            bool singleComponentSelected = (wrappers.Count == 1) ? true : false;

            // The flags below come from the tree's live selection, not from the wrappers. A
            // selected item that produced no wrapper can still set them.
            var selectedObjects = selectedTreeView.GetSelectedItems();
            
            bool hasComponentModelsInSelection = false;

            bool hasMissingHierarchicalComponents = false;

            // True when no selected item is a HierarchicalComponentWorkingCopy with a parent
            // component. It gates the delete item.
            bool noSubcomponentInSelection = NoSubcomponentInSelection(selectedObjects);

            // Component models are selected items whose parent node is a component folder. One
            // such item is enough to set the flag.
            foreach (object selectedObj in selectedObjects)
            {
                if ((selectedObj is ScmTreeItem) &&
                    (((ScmTreeItem)selectedObj).Parent.Handle is ComponentFolderWorkingCopy))
                {
                    hasComponentModelsInSelection = true;
                }
            }

            // Recomputed here rather than passed in, because the CreateMenuItems path has no such
            // flag of its own.
            foreach (object selectedObj in selectedObjects)
            {
                if ((selectedObj is ScmTreeItem) &&
                    (((ScmTreeItem)selectedObj).Handle is MissingComponentWorkingCopy))
                {
                    hasMissingHierarchicalComponents = true;
                    break;
                }
            }

            // A single missing component gets none of these items, since rename, owner and lock
            // need a component that actually exists.
            if (singleComponentSelected && !hasMissingHierarchicalComponents)
            {
                ContributedMenuItem renameMenuItem = new ContributedMenuItem();
                renameMenuItem.Command = SCMUILibraryCommands.RenameComponent;
                renameMenuItem.Header = ScmUIResources.RENAME_MENU;
                renameMenuItem.CommandParameter = selectedTreeView;
                renameMenuItem.MenuGroup = MenuGroup.RENAME_CHANGESET_GROUP;
                // Relevance values 100, 101 and 103 order rename, owner and access control within
                // RENAME_CHANGESET_GROUP.
                renameMenuItem.Relevance = 100;

                renameMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameComponentCommandBinding(selectedTreeView));
                AutomationProperties.SetAutomationId(renameMenuItem, "RtcNetSCM_renameComponentMenu");
                result.Add(renameMenuItem);

                ContributedMenuItem changeMenuItem = new ContributedMenuItem();
                changeMenuItem.Command = SCMUILibraryCommands.ChangeComponentOwner;
                changeMenuItem.Header = ScmUIResources.CHANGE_OWNER_MENU;
                changeMenuItem.CommandParameter = selectedTreeView;
                changeMenuItem.MenuGroup = MenuGroup.RENAME_CHANGESET_GROUP;
                changeMenuItem.Relevance = 101;

                changeMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateChangeComponentOwnerCommandBinding(selectedTreeView));
                result.Add(changeMenuItem);

                // Only one wrapper exists in this branch, so First picks the selected component.
                ComponentWrapper componentWrapper = wrappers.First();

                // The port editor handler decides for itself whether its item applies to this
                // component and supplies the finished menu item.
                if (OpenPortEditorCommandHandler.ShouldContributeMenuItem(componentWrapper))
                {
                    OpenPortEditorCommandHandler openPortEditorCommand = new OpenPortEditorCommandHandler(selectedTreeView, componentWrapper);
                    result.Add(openPortEditorCommand.GetContributedMenuItem());
                }

                // Access control is offered only for components shown under a component folder.
                if (hasComponentModelsInSelection)
                {
                    ContributedMenuItem changeAccessMenuItem = new ContributedMenuItem();
                    changeAccessMenuItem.Command = SCMUILibraryCommands.ChangeComponentAccessControl;
                    changeAccessMenuItem.Header = ScmUIResources.CHANGE_ACCESS_CONTROL_MENU;
                    changeAccessMenuItem.CommandParameter = selectedTreeView;
                    changeAccessMenuItem.MenuGroup = MenuGroup.RENAME_CHANGESET_GROUP;
                    changeAccessMenuItem.Relevance = 103;

                    changeAccessMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateChangeComponentAccessCommandBinding(selectedTreeView));
                    result.Add(changeAccessMenuItem);
                }

                // Lock items depend on the tree's single SelectedItem, not on the wrapper list.
                TreeItem treeItem = selectedTreeView.SelectedItem as TreeItem;

                ComponentWorkingCopy componentWorkingCopy = treeItem != null ? treeItem.Handle as ComponentWorkingCopy : null;

                // Lock and unlock need a plain ComponentWorkingCopy with a non-null Parent. Other
                // handle kinds, or a missing parent, skip the whole lock group.
                if (componentWorkingCopy != null && componentWorkingCopy.Parent != null)
                {
                    // ComponentLock
                    ContributedMenuItem lockComponentMenuItem = new ContributedMenuItem();
                    lockComponentMenuItem.Command = SCMUILibraryCommands.LockComponent;
                    lockComponentMenuItem.Header = ScmUIResources.LOCK_MENU;
                    lockComponentMenuItem.CommandParameter = selectedTreeView;
                    lockComponentMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                    lockComponentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockComponentCommandBinding(selectedTreeView));
                    lockComponentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                    lockComponentMenuItem.Relevance = 6;

                    AutomationProperties.SetAutomationId(lockComponentMenuItem, "RtcNetSCM_ComponentLockComponentMenu");
                    result.Add(lockComponentMenuItem);

                    // ComponentUnlock
                    ContributedMenuItem unlockComponentMenuItem = new ContributedMenuItem();
                    unlockComponentMenuItem.Command = SCMUILibraryCommands.UnlockComponent;
                    unlockComponentMenuItem.Header = ScmUIResources.UNLOCK_MENU;
                    unlockComponentMenuItem.CommandParameter = selectedTreeView;
                    unlockComponentMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                    unlockComponentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockComponentCommandBinding(selectedTreeView));
                    unlockComponentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                    unlockComponentMenuItem.Relevance = 5;

                    AutomationProperties.SetAutomationId(unlockComponentMenuItem, "RtcNetSCM_ComponentUnlockComponentMenu");
                    result.Add(unlockComponentMenuItem);

                    // Hierarchy lock items appear only when every wrapper has a WorkspaceWrapper
                    // flagged as a stream. A component-folder wrapper has none and fails this
                    // test.
                    if (AreAllSelectedComponentsUnderStream(wrappers))
                    {
                        // ComponentLockDescent
                        ContributedMenuItem lockComponentDescentMenuItem = new ContributedMenuItem();
                        lockComponentDescentMenuItem.Command = SCMUILibraryCommands.LockComponentHierarchy;
                        lockComponentDescentMenuItem.Header = ScmUIResources.LOCK_HIERARCHY_MENU;
                        lockComponentDescentMenuItem.CommandParameter = selectedTreeView;
                        lockComponentDescentMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                        lockComponentDescentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockComponentHierarchyCommandBinding(selectedTreeView));
                        lockComponentDescentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                        lockComponentDescentMenuItem.Relevance = 4;

                        AutomationProperties.SetAutomationId(lockComponentDescentMenuItem, "RtcNetSCM_ComponentLockComponentHierarchyMenu");
                        result.Add(lockComponentDescentMenuItem);

                        // ComponentUnlockDescent
                        ContributedMenuItem unlockComponentDescentMenuItem = new ContributedMenuItem();
                        unlockComponentDescentMenuItem.Command = SCMUILibraryCommands.UnlockComponentHierarchy;
                        unlockComponentDescentMenuItem.Header = ScmUIResources.UNLOCK_HIERARCHY_MENU;
                        unlockComponentDescentMenuItem.CommandParameter = selectedTreeView;
                        unlockComponentDescentMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                        unlockComponentDescentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockComponentHierarchyCommandBinding(selectedTreeView));
                        unlockComponentDescentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                        unlockComponentDescentMenuItem.Relevance = 3;

                        AutomationProperties.SetAutomationId(unlockComponentDescentMenuItem, "RtcNetSCM_ComponentUnlockComponentHierarchyMenu");
                        result.Add(unlockComponentDescentMenuItem);
                    }
                }
            }
            
            // Component models under a folder get none of the items below: no delete, baseline or
            // subcomponent commands.
            if (!hasComponentModelsInSelection)
            {
                if (!hasMissingHierarchicalComponents)
                {
                    // Delete is withheld as soon as any selected component is itself a
                    // subcomponent.
                    if (noSubcomponentInSelection)
                    {
                        ContributedMenuItem deleteMenuItem = new ContributedMenuItem();
                        deleteMenuItem.Command = SCMUILibraryCommands.DeleteComponent;
                        deleteMenuItem.Header = ScmUIResources.REMOVE_MENU;
                        deleteMenuItem.CommandParameter = selectedTreeView;
                        deleteMenuItem.MenuGroup = MenuGroup.DELETE_GROUP;
                        deleteMenuItem.Relevance = 90;
                        deleteMenuItem.Icon = SCMImageCollection.GetImage("remove_co.gif");
                        deleteMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteComponentCommandBinding(selectedTreeView));

                        AutomationProperties.SetAutomationId(deleteMenuItem, "RtcNetSCM_deleteComponentMenu");
                        result.Add(deleteMenuItem);
                    }

                    // New baseline is offered for single and multiple selections alike, provided
                    // no missing component is selected.
                    ContributedMenuItem newBaselineMenuItem = new ContributedMenuItem();
                    newBaselineMenuItem.Command = SCMUILibraryCommands.NewComponentBaseline;
                    newBaselineMenuItem.Header = ScmUIResources.NEW_COMPONENT_BASELINE_MENU;
                    newBaselineMenuItem.CommandParameter = selectedTreeView;
                    newBaselineMenuItem.MenuGroup = MenuGroup.BASELINE_GROUP;
                    newBaselineMenuItem.Relevance = 90;
                    newBaselineMenuItem.Icon = SCMImageCollection.GetImage("create_baseline.gif");
                    newBaselineMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewBaselineCommandBinding(selectedTreeView));
                    result.Add(newBaselineMenuItem);
                }
                
                // Subcomponent commands need all wrappers outside streams. Wrappers with no
                // WorkspaceWrapper pass this test.
                if (AreAllSelectedComponentsUnderWorkspace(wrappers))
                {
                    // Server support is checked through the first wrapper's repository only. A
                    // missing component in the selection still blocks this item.
                    if (IsComponentHierarchyEnabledOnServer(wrappers) && !hasMissingHierarchicalComponents)
                    {
                        ContributedMenuItem addSubcomponentMenuItem = new ContributedMenuItem();
                        addSubcomponentMenuItem.Command = SCMUILibraryCommands.AddSubcomponent;
                        addSubcomponentMenuItem.Header = ScmUIResources.AddSubcomponent;
                        addSubcomponentMenuItem.CommandParameter = selectedTreeView;
                        addSubcomponentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                        addSubcomponentMenuItem.Relevance = 15;

                        addSubcomponentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddSubcomponentCommandBinding(selectedTreeView));
                        result.Add(addSubcomponentMenuItem);
                    }

                    // Remove as subcomponent is still allowed with missing components selected, as
                    // long as every selected item has a parent component.
                    if (AreAllSubcomponents(selectedObjects))
                    {
                        ContributedMenuItem removeAsSubcomponentMenuItem = new ContributedMenuItem();
                        removeAsSubcomponentMenuItem.Command = SCMUILibraryCommands.RemoveAsSubcomponent;
                        removeAsSubcomponentMenuItem.Header = ScmUIResources.RemoveAsSubcomponent;
                        removeAsSubcomponentMenuItem.CommandParameter = selectedTreeView;
                        removeAsSubcomponentMenuItem.MenuGroup = MenuGroup.CHANGESET_LOCK_GROUP;
                        removeAsSubcomponentMenuItem.Relevance = 10;

                        removeAsSubcomponentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveAsSubcomponentCommandBinding(selectedTreeView));
                        result.Add(removeAsSubcomponentMenuItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at the first wrapper flagged as a stream. Null WorkspaceWrapper entries
        /// and an empty sequence both give true.
        /// </summary>
        private static bool AreAllSelectedComponentsUnderWorkspace(IEnumerable<ComponentWrapper> componentWrappers)
        {
            foreach (ComponentWrapper componentWrapper in componentWrappers)
            {
                if (componentWrapper.WorkspaceWrapper != null && componentWrapper.WorkspaceWrapper.IsStream)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than its workspace counterpart: a wrapper without a WorkspaceWrapper counts as
        /// not under a stream, while an empty sequence gives true.
        /// </summary>
        private static bool AreAllSelectedComponentsUnderStream(IEnumerable<ComponentWrapper> componentWrappers)
        {
            foreach (ComponentWrapper componentWrapper in componentWrappers)
            {
                if (componentWrapper.WorkspaceWrapper == null || !componentWrapper.WorkspaceWrapper.IsStream)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every selected item must be a ScmTreeItem whose handle is an
        /// IHierarchicalComponentWorkingCopy with a ParentComponent. Any other item returns false,
        /// while an empty selection returns true.
        /// </summary>
        private static bool AreAllSubcomponents(IEnumerable<object> selectedObjects)
        {
            foreach (object selectedObj in selectedObjects)
            {
                if ((selectedObj is ScmTreeItem) &&
                    (((ScmTreeItem)selectedObj).Handle is IHierarchicalComponentWorkingCopy))
                {
                    IHierarchicalComponentWorkingCopy componentWorkingCopy =
                        ((ScmTreeItem)selectedObj).Handle as IHierarchicalComponentWorkingCopy;
                    if (componentWorkingCopy.ParentComponent != null)
                    {
                        continue;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests the concrete HierarchicalComponentWorkingCopy type, not the interface. Items of
        /// other kinds are ignored rather than failing the check.
        /// </summary>
        private static bool NoSubcomponentInSelection(IEnumerable<object> selectedObjects)
        {
            foreach (object selectedObj in selectedObjects)
            {
                if ((selectedObj is ScmTreeItem) &&
                    (((ScmTreeItem)selectedObj).Handle is HierarchicalComponentWorkingCopy))
                {
                    HierarchicalComponentWorkingCopy componentWorkingCopy =
                        ((ScmTreeItem)selectedObj).Handle as HierarchicalComponentWorkingCopy;
                    if (componentWorkingCopy.ParentComponent != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks ComponentHierarchyManager about the first wrapper's repository URL only. First
        /// would throw on an empty sequence, but CreateComponentContextMenu returns early before it
        /// can be reached that way.
        /// </summary>
        private static bool IsComponentHierarchyEnabledOnServer(IEnumerable<ComponentWrapper> componentWrappers)
        {
            ComponentWrapper component = componentWrappers.First<ComponentWrapper>();
            return ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(component.RepositoryURL);
        }
    }
}
