/*
 * Builds the context menu for components selected in the SCM explorer tree.
 * ExportComponentContextMenu turns each selected component node into a ComponentWrapper tied to
 * its owning workspace or stream and tags it with the workspace-scope view hint. If no missing
 * component is selected, the wrappers go to ContextMenuHelper as a Selection; otherwise
 * CreateComponentContextMenu builds the items directly. CreateMenuItems is the registry entry
 * point and accepts only wrappers carrying that hint. CreateComponentContextMenu reads both the
 * wrappers and the tree's current selection, and the helper predicates decide which items appear:
 * baseline, rename, flow target, locks, subcomponent actions and remove.
 */
namespace com.ibm.team.explorer.scm.contextmenus.component {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using com.ibm.team.foundation.core.wrappers;
	using com.ibm.team.foundation.ui.registry;
	using com.ibm.team.scm.common;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.scm.ui.util;
	using com.ibm.team.repository;
	using com.ibm.team.scm;
	using com.ibm.team.scm.ui.commands;
	using com.ibm.team.scm.ui;
	using com.ibm.team.filesystem.client;
	using com.ibm.team.explorer.scm.commands;
	using com.ibm.team.repository.dtos;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.explorer.scm.resources;

	public class ComponentWinExplorerContextMenu : MenuContribution {

        /// <summary>
        /// Handles a context-menu request on the tree. It builds wrappers for the selected
        /// component nodes, fills a new ContextMenu, hides the menu when nothing was added and
        /// marks the event handled.
        /// </summary>
        internal static void ExportComponentContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            List<object> selectedItems = selectedTreeView.GetSelectedItems();
            List<ComponentWrapper> componentWrappers = new List<ComponentWrapper>();

            // Set when any selected node is a missing component. It switches the menu from the
            // contributed path to the restricted direct path below.
            bool hasMissingComponents = false;
            
            foreach (object selectedItem in selectedItems)
            {
                ScmTreeItem scmSelectedItem = selectedItem as ScmTreeItem;
                ComponentWrapper componentWrapper = null;

                if (scmSelectedItem != null)
                {
                    string itemId;
                    string name;

                    if (scmSelectedItem.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy hierarchicalComponentWorkingCopy = scmSelectedItem.Handle as IHierarchicalComponentWorkingCopy;
                        itemId = hierarchicalComponentWorkingCopy.ItemId;
                        // A hierarchical component without a name is shown through the
                        // ComponentUUID resource format, filled with its item id.
                        name = hierarchicalComponentWorkingCopy.Name ?? string.Format(ScmTANContributions_WinExplorerResources.ComponentUUID, hierarchicalComponentWorkingCopy.ItemId);
                        // The flag is set before the parent is examined. A missing component whose
                        // parent yields no wrapper therefore still forces the direct path.
                        if (hierarchicalComponentWorkingCopy is MissingComponentWorkingCopy)
                        {
                            hasMissingComponents = true;
                        }
                    }
                    else if (scmSelectedItem.Handle is ComponentWorkingCopy)
                    {
                        ComponentWorkingCopy componentWorkingCopy = scmSelectedItem.Handle as ComponentWorkingCopy;
                        itemId = componentWorkingCopy.ItemId;
                        name = componentWorkingCopy.Name;
                    }
                    else
                    {
                        // Only ScmTreeItem nodes whose handle is a component produce a wrapper;
                        // every other selected object is skipped.
                        continue;
                    }

                    // The parent node decides the owner. A workspace parent gives a non-stream
                    // wrapper, a stream parent gives a stream wrapper, and a parent component uses
                    // its workspace's own Stream flag.
                    WorkspaceWrapper workspaceWrapper = null;
                    if (scmSelectedItem.Parent.Handle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy workspaceWorkingCopy = scmSelectedItem.Parent.Handle as WorkspaceWorkingCopy;
                        workspaceWrapper = new WorkspaceWrapper(
                            workspaceWorkingCopy.Parent.ConnectionInfo.RepositoryURI,
                            workspaceWorkingCopy.DTO.ItemId,
                            workspaceWorkingCopy.DTO.Name,
                            workspaceWorkingCopy.DTO,
                            null, false);
                        componentWrapper = new ComponentWrapper(
                            workspaceWrapper,
                            itemId,
                            name,
                            null);
                    }
                    else if (scmSelectedItem.Parent.Handle is StreamWorkingCopy)
                    {
                        StreamWorkingCopy streamWorkingCopy = scmSelectedItem.Parent.Handle as StreamWorkingCopy;
                        workspaceWrapper = new WorkspaceWrapper(
                            streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI,
                            streamWorkingCopy.DTO.ItemId,
                            streamWorkingCopy.DTO.Name,
                            streamWorkingCopy.DTO,
                            null, true);
                        componentWrapper = new ComponentWrapper(
                            workspaceWrapper,
                            itemId,
                            name,
                            null);
                    }
                    else if (scmSelectedItem.Parent.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy hierarchicalComponentWorkingCopy = scmSelectedItem.Parent.Handle as IHierarchicalComponentWorkingCopy;
                        Workspace workspace = hierarchicalComponentWorkingCopy.Parent;
                        // With no owning workspace, no wrapper is built and the node is left out
                        // of the menu.
                        if (workspace != null)
                        {
                            workspaceWrapper = new WorkspaceWrapper(
                                hierarchicalComponentWorkingCopy.Repository.ConnectionInfo.RepositoryURI,
                                workspace.ItemId,
                                workspace.Name,
                                workspace,
                                null, workspace.Stream);
                            componentWrapper = new ComponentWrapper(
                                workspaceWrapper,
                                itemId,
                                name,
                                null);
                        }
                    }

                    if (componentWrapper != null)
                    {
                        // AllAreTanComponentObjects accepts only wrappers with this hint, so
                        // wrappers built here pass that check.
                        componentWrapper.ViewHint = WrapperViewContext.SCMExplorerView_WorkspaceScope;
                        componentWrappers.Add(componentWrapper);
                    }
                }
            }

            if (!hasMissingComponents)
            {
                // With no missing component, the wrappers are packed into a Selection tied to the
                // tree view and handed to ContextMenuHelper to fill the menu.
                ContextMenuHelper.ContributeItemsToContextMenu(
                    Selection.Create<ComponentWrapper>(selectedTreeView, componentWrappers),
                    contextMenu);
            }
            else
            {
                // Missing components bypass ContextMenuHelper. The items are built here and
                // replace whatever the menu already holds.
                List<ContributedMenuItem> result = new List<ContributedMenuItem>();
                CreateComponentContextMenu(selectedTreeView, componentWrappers, result);

                contextMenu.Items.Clear();
                foreach (ContributedMenuItem menuItem in result)
                {
                    contextMenu.Items.Add(menuItem);
                }
            }

            // Example: a single missing top-level component under a workspace yields no item.
            // Baseline, rename, add-subcomponent and remove all require that no component be
            // missing, and remove-as-subcomponent needs a parent component, so the empty menu is
            // hidden.
            if (contextMenu.Items.Count == 0)
            {
                contextMenu.Visibility = Visibility.Hidden;
            }
            // Marking the event handled stops WPF from routing it any further.
            e.Handled = true;
        }

		/// <summary>
		/// Contributes items only when the selection comes from a CustomTreeView and every element
		/// is a ComponentWrapper tagged with the workspace-scope hint. If SelectedElements is not a
		/// ComponentWrapper array, the as cast yields null and AllAreTanComponentObjects rejects
		/// it.
		/// </summary>
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
			if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(ComponentWrapper)) &&
			AllAreTanComponentObjects(selection.SelectedElements as ComponentWrapper[])) {
			CreateComponentContextMenu(selection.ParentView as CustomTreeView, (selection.SelectedElements as ComponentWrapper[]), result); }
		}

		/// <summary>
		/// Returns false for null or empty input. Otherwise it returns true only when every
		/// wrapper's ViewHint equals the workspace-scope value, and the &amp;= accumulation visits
		/// all wrappers rather than stopping at the first mismatch.
		/// </summary>
		private static bool AllAreTanComponentObjects(ICollection<ComponentWrapper> wrappers) {
			if (wrappers == null || wrappers.Count == 0) {
				return false;
			}
		   
			bool returnValue = true;
			foreach (ComponentWrapper wrapper in wrappers) {
				returnValue &= wrapper.ViewHint.Equals(WrapperViewContext.SCMExplorerView_WorkspaceScope);
			}
			return returnValue;
		}

		/// <summary>
		/// Adds menu items to result from two sources. Counts and owner kinds come from the
		/// wrappers, while the folder, missing and subcomponent checks look at the tree's selected
		/// items themselves.
		/// </summary>
		private static void CreateComponentContextMenu(CustomTreeView selectedTreeView, ICollection<ComponentWrapper> wrappers,
		ICollection<ContributedMenuItem> result) {
			// Returning on an empty collection also protects IsComponentHierarchyEnabledOnServer,
			// whose First call would throw on no elements.
			if (wrappers.Count == 0) {
				return;
			}

			bool isSingleSelection = (wrappers.Count == 1);
			// The raw tree selection may include nodes that produced no wrapper, so its count can
			// differ from wrappers.Count.
			List<object> selectedItems = selectedTreeView.GetSelectedItems();
			
			bool underComponentFolder = false;
			bool hasMissingComponents = false;
			
			bool noSubcomponent = NoSubcomponentInSelection(selectedItems);

			// Any selected node directly under a component folder suppresses the new-baseline
			// item.
			foreach (object item in selectedItems)
			{
				if (item is ScmTreeItem && (item as ScmTreeItem).Parent.Handle is ComponentFolderWorkingCopy)
				{
					underComponentFolder = true;
				}
			}

			foreach (object item in selectedItems)
			{
				if (item is ScmTreeItem && (item as ScmTreeItem).Handle is MissingComponentWorkingCopy)
				{
					hasMissingComponents = true;
					break;
				}
			}
			
			if (!underComponentFolder && !hasMissingComponents)
			{
				ContributedMenuItem newBaselineMenuItem = new ContributedMenuItem();
				newBaselineMenuItem.Command = ScmWinExplorerCommands.NewComponentBaseline;
				newBaselineMenuItem.Header = ScmTANContributions_WinExplorerResources.NEW_COMPONENT_BASELINE_MENU;
				newBaselineMenuItem.CommandParameter = selectedTreeView;
				newBaselineMenuItem.MenuGroup = MenuGroup.TOP;
				newBaselineMenuItem.Relevance = 90;
				newBaselineMenuItem.Icon = SCMImageCollection.GetImage("create_baseline.gif");
				newBaselineMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateNewBaselineCommandBinding(selectedTreeView));
				result.Add(newBaselineMenuItem);
			}

			// Rename, flow target and the lock items apply to exactly one wrapper. With two
			// wrappers, this whole block is skipped.
			if (isSingleSelection && !hasMissingComponents)
			{
				ContributedMenuItem renameMenuItem = new ContributedMenuItem();
				renameMenuItem.Command = SCMUILibraryCommands.RenameComponent;
				renameMenuItem.Header = ScmTANContributions_WinExplorerResources.RENAME_MENU;
				renameMenuItem.CommandParameter = selectedTreeView;
				renameMenuItem.MenuGroup = MenuGroup.RENAME_ACTION;
				renameMenuItem.Relevance = 100;
				renameMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRenameComponentCommandBinding(selectedTreeView));			
				result.Add(renameMenuItem);

				// "Change Flow Target" menu item
				TreeItem tItem = (TreeItem)selectedTreeView.SelectedItem;
				// The flow-target item is added only when three things hold. The handle must be a
				// ComponentWorkingCopy, it must have a parent and a repository, and SyncCache must
				// report the component as loaded in that parent.
				ComponentWorkingCopy selectedComponentWorkingCopy = tItem.Handle as ComponentWorkingCopy;
				if (selectedComponentWorkingCopy  != null
				&& selectedComponentWorkingCopy.Parent != null
				&& selectedComponentWorkingCopy.Repository != null
				&& SyncCache.Instance.IsLoadedComponent(selectedComponentWorkingCopy.Repository.ConnectionInfo.RepositoryURI, selectedComponentWorkingCopy.Parent.ItemId, selectedComponentWorkingCopy.ItemId))
				{
					ContributedMenuItem changeFlowTargetMenuItem = new ContributedMenuItem();
					changeFlowTargetMenuItem.Command = FilesystemWinExplorerCommands.ChangeFlowTarget;
					changeFlowTargetMenuItem.CommandParameter = selectedTreeView;
					changeFlowTargetMenuItem.Header = ScmTANContributions_WinExplorerResources.CHANGE_FLOW_TARGET_MENU;
					changeFlowTargetMenuItem.SnapsToDevicePixels = true;
					changeFlowTargetMenuItem.MenuGroup = MenuGroup.RENAME_ACTION;
					changeFlowTargetMenuItem.Relevance = 80;
					changeFlowTargetMenuItem.CommandBindings.Add(FilesystemWinExplorerCommandHandlers.CreateChangeFlowTargetCommandBinding(selectedTreeView));
					result.Add(changeFlowTargetMenuItem);
				}

				// Within COMMIT_ACTION, the four lock items use the distinct relevance values 6,
				// 5, 4 and 3.
				ContributedMenuItem lockMenuItem = new ContributedMenuItem();
				lockMenuItem.Command = SCMUILibraryCommands.LockComponent;
				lockMenuItem.Header = ScmTANContributions_WinExplorerResources.LOCK_MENU;
				lockMenuItem.CommandParameter = selectedTreeView;
				lockMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				lockMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateLockComponentCommandBinding(selectedTreeView));
				lockMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
				lockMenuItem.Relevance = 6;
				result.Add(lockMenuItem);

				ContributedMenuItem unlockMenuItem = new ContributedMenuItem();
				unlockMenuItem.Command = SCMUILibraryCommands.UnlockComponent;
				unlockMenuItem.Header = ScmTANContributions_WinExplorerResources.UNLOCK_MENU;
				unlockMenuItem.CommandParameter = selectedTreeView;
				unlockMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				unlockMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateUnlockComponentCommandBinding(selectedTreeView));
				unlockMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
				unlockMenuItem.Relevance = 5;
				result.Add(unlockMenuItem);

				// Hierarchy lock and unlock are offered only when the selected wrapper is
				// stream-backed.
				if(AreAllSelectedComponentsUnderStream(wrappers))
				{
					ContributedMenuItem lockComponentHierMenuItem = new ContributedMenuItem();
					lockComponentHierMenuItem.Command = SCMUILibraryCommands.LockComponentHierarchy;
					lockComponentHierMenuItem.Header = ScmUILibraryCommonMessages.Lock_Hierarchy_Menu;
					lockComponentHierMenuItem.CommandParameter = selectedTreeView;
					lockComponentHierMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
					lockComponentHierMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateLockComponentHierarchyCommandBinding(selectedTreeView));
					lockComponentHierMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
					lockComponentHierMenuItem.Relevance = 4;
					result.Add(lockComponentHierMenuItem);

					ContributedMenuItem unlockComponentHierMenuItem = new ContributedMenuItem();
					unlockComponentHierMenuItem.Command = SCMUILibraryCommands.UnlockComponentHierarchy;
					unlockComponentHierMenuItem.Header = ScmUILibraryCommonMessages.Unlock_Hierarchy_Menu;
					unlockComponentHierMenuItem.CommandParameter = selectedTreeView;
					unlockComponentHierMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
					unlockComponentHierMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateUnlockComponentHierarchyCommandBinding(selectedTreeView));
					unlockComponentHierMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
					unlockComponentHierMenuItem.Relevance = 3;
					result.Add(unlockComponentHierMenuItem);
				}
			}

			// Subcomponent actions need every wrapper to be outside a stream. Wrappers without a
			// WorkspaceWrapper also pass.
			if(AreAllComponentsUnderWorkspaces(wrappers))
			{
				// The server check reads only the first wrapper's repository URL.
				if (IsComponentHierarchyEnabledOnServer(wrappers) && !hasMissingComponents)
				{
					ContributedMenuItem AddSubcomponentMenuItem = new ContributedMenuItem();
					AddSubcomponentMenuItem.Command = SCMUILibraryCommands.AddSubcomponent;
					AddSubcomponentMenuItem.Header = ScmTANContributions_WinExplorerResources.AddSubcomponent;
					AddSubcomponentMenuItem.CommandParameter = selectedTreeView;
					AddSubcomponentMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
					AddSubcomponentMenuItem.Relevance = 15;
					AddSubcomponentMenuItem.CommandBindings.Add(FilesystemWinExplorerCommandHandlers.CreateAddSubcomponentCommandBinding(selectedTreeView));
					result.Add(AddSubcomponentMenuItem);
				}
				// Example: two selected subcomponents, each nested under a workspace component,
				// qualify. Adding a top-level component to the selection, whose ParentComponent is
				// null, drops the item.
				if(AreAllSubcomponents(selectedItems))
				{
					ContributedMenuItem removeAsSubcomponentMenuItem = new ContributedMenuItem();
					removeAsSubcomponentMenuItem.Command = SCMUILibraryCommands.RemoveAsSubcomponent;
					removeAsSubcomponentMenuItem.Header = ScmTANContributions_WinExplorerResources.RemoveAsSubcomponent;
					removeAsSubcomponentMenuItem.CommandParameter = selectedTreeView;
					removeAsSubcomponentMenuItem.MenuGroup = MenuGroup.COMMIT_ACTION;
					removeAsSubcomponentMenuItem.Relevance = 10;
					removeAsSubcomponentMenuItem.CommandBindings.Add(FilesystemWinExplorerCommandHandlers.CreateRemoveAsSubcomponentCommandBinding(selectedTreeView));
					result.Add(removeAsSubcomponentMenuItem);
				}
			}

			// Remove is offered only when no selected node is a nested subcomponent and none is
			// missing.
			if (noSubcomponent && !hasMissingComponents)
			{
				ContributedMenuItem deleteMenuItem = new ContributedMenuItem();
				deleteMenuItem.Command = ScmWinExplorerCommands.RemoveComponent;
				deleteMenuItem.Header = ScmTANContributions_WinExplorerResources.REMOVE_MENU;
				deleteMenuItem.CommandParameter = selectedTreeView;
				deleteMenuItem.MenuGroup = MenuGroup.DELETE_ACTION;
				deleteMenuItem.Relevance = 90;
				deleteMenuItem.Icon = SCMImageCollection.GetImage("remove_co.gif");
				deleteMenuItem.CommandBindings.Add(ScmWinExplorerCommandHandlers.CreateRemoveComponentCommandBinding(selectedTreeView));
				result.Add(deleteMenuItem);
			}
		}

		/// <summary>
		/// Returns true only when every selected object is an ScmTreeItem whose handle is a
		/// hierarchical component with a parent component. Any other object returns false at once,
		/// and an empty selection yields true.
		/// </summary>
		private static bool AreAllSubcomponents(IEnumerable<object> selectedObjects)
		{
		    foreach(object selectedObject in selectedObjects)
		    {
		    	if(selectedObject is ScmTreeItem && (selectedObject as ScmTreeItem).Handle is IHierarchicalComponentWorkingCopy)
		    	{
		    		IHierarchicalComponentWorkingCopy hierarchicalComponentWorkingCopy = (selectedObject as ScmTreeItem).Handle as IHierarchicalComponentWorkingCopy;
		    		if (hierarchicalComponentWorkingCopy.ParentComponent == null)
		    		{
		    			return false;
		    		}
		    	}
		    	else
		    	{
		    		return false;
		    	}
		    }
		   return true;
		}

		/// <summary>
		/// Returns false as soon as one wrapper is stream-backed. Null workspace wrappers and an
		/// empty collection count as true.
		/// </summary>
		private static bool AreAllComponentsUnderWorkspaces(ICollection<ComponentWrapper> wrappers)
		{
			foreach(ComponentWrapper componentWrapper in wrappers)
			{
				if (componentWrapper.WorkspaceWrapper != null)
				{
					if(componentWrapper.WorkspaceWrapper.IsStream)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Stricter than the workspace check, because a null WorkspaceWrapper fails here. Every
		/// wrapper must be stream-backed, and empty input returns true.
		/// </summary>
		private static bool AreAllSelectedComponentsUnderStream(IEnumerable<ComponentWrapper> componentWrappers)
		{
			foreach (ComponentWrapper wrapper in componentWrappers)
			{
				if (wrapper.WorkspaceWrapper == null || !wrapper.WorkspaceWrapper.IsStream)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Unlike AreAllSubcomponents, this tests the concrete HierarchicalComponentWorkingCopy
		/// type and ignores objects that don't match. It returns false at the first match that has
		/// a parent component.
		/// </summary>
		private static bool NoSubcomponentInSelection(IEnumerable<object> selectedObjects)
		{
			foreach (object selectedObject in selectedObjects)
			{
				if (selectedObject is ScmTreeItem && (selectedObject as ScmTreeItem).Handle is HierarchicalComponentWorkingCopy) 
				{
					HierarchicalComponentWorkingCopy hierCompyWC = (selectedObject as ScmTreeItem).Handle as HierarchicalComponentWorkingCopy;
					if (hierCompyWC.ParentComponent != null)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Asks ComponentHierarchyManager about the first wrapper's repository only, so a selection
		/// spanning repositories is decided by whichever wrapper comes first. Callers must pass a
		/// non-empty sequence.
		/// </summary>
		private static bool IsComponentHierarchyEnabledOnServer(IEnumerable<ComponentWrapper> componentWrappers)
		{
			ComponentWrapper componentWrapper = System.Linq.Enumerable.First(componentWrappers);
			return ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(componentWrapper.RepositoryURL);
		}

	}
}
