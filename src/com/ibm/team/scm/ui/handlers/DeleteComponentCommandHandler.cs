/*
 * Deletes the components selected in a tree view, first unloading from the workspace those that
 * must leave its load rules. Execution runs prechecks, then either deletes an all-shared selection
 * at once or sorts each component by whether it needs unloading and whether it has outgoing or
 * unresolved changes. It asks for one or more confirmations, deletes the components that stay in
 * the load rules together, and unloads and deletes the rest one by one. The counters, the parent
 * tree, NeedToUnloadComponent, the confirmations and the delete and unload calls are inherited
 * from RemoveComponentFunctions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;

using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    class DeleteComponentCommandHandler : RemoveComponentFunctions
    {
        public DeleteComponentCommandHandler(TreeView parentUI)
            : base(parentUI)
        {
        }

        /// <summary>
        /// Disables the command only when the parameter is a TreeView whose selection is empty or
        /// not a component; any other parameter leaves it enabled.
        /// </summary>
        public void CmdCanExecute_DeleteComponent(object sender, CanExecuteRoutedEventArgs e)
		{
			object param = e.Parameter;
			if (param is TreeView)
			{
				TreeView tree = (TreeView)param;
				TreeItem selectedItem = (TreeItem)tree.SelectedItem;
				// It is an delete component operation only when the selected item is a component item
				if (selectedItem == null || !(selectedItem.Handle is ComponentWorkingCopy))
				{
					e.CanExecute = false;
					return;
				}
			}
			e.CanExecute = true;
        }

        public void CmdExecuted_DeleteComponent(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;
            // Stays true only if no selected component needs unloading; it picks which
            // confirmation dialog is shown.
            bool hasAllComponentsRemoved = true;

            if (param is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)param;
                List<Object> items = tree.GetSelectedItems();
                List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
                // These three lists run parallel to `components`, one entry per component at the
                // same index.
                List<bool> notInLoadRuleList = new List<bool>();
                List<bool> numberOfComponentsWithOutgoingList = new List<bool>();
                List<bool> numberOfComponentsWithPendingList = new List<bool>();

                // do some prechecks before delete
                DeleteComponentHelper helper = new DeleteComponentHelper(parent);
                bool hasAllSharedComponents;
                List<ComponentWorkingCopy> sharedComponentsSelected;
                // A failed precheck ends the command without setting e.Handled.
                bool prechecksPassed = helper.RunPreChecks(items, out hasAllSharedComponents, out sharedComponentsSelected);
                if (!prechecksPassed)
                {
                    return;
                }

                // if all shared, special delete for user selection
                if (hasAllSharedComponents)
                {
                    // An all-shared selection skips the load-rule checks and the change
                    // confirmations below.
                    DeleteAllComponents(sharedComponentsSelected);
                    return;
                }

                components.Clear();
                // The inherited counters are reset for each run because the confirmation messages
                // read them.
                this.numberOfComponentsOutgoingChanges = 0;
                this.numberOfComponentsPendingChanges = 0;
                foreach (object o in items)
                {
                    if (o is ScmTreeItem)
                    {
                        ScmTreeItem item = o as ScmTreeItem;
                        ComponentWorkingCopy c = item.Handle as ComponentWorkingCopy;

                        if (c != null)
                        {
                            components.Add(c);

                            TreeItem parentItem = item.Parent;
                            bool isComponentInLoadRule = true;
                            bool hasOutgoingChanges = false;
                            bool hasUnresolvedChanges = false;

                            // Only components under a workspace node can need unloading;
                            // components under any other parent count as in the load rule with no
                            // local changes.
                            if (parentItem.Handle is WorkspaceWorkingCopy)
                            {
                                isComponentInLoadRule = !NeedToUnloadComponent(parentItem.Handle as WorkspaceWorkingCopy, c);
                                if (!isComponentInLoadRule)
                                {
                                    // Outgoing and unresolved changes matter only for components
                                    // that will be unloaded, since unloading would lose them.
                                    hasOutgoingChanges = CheckLoadedComponentChangesUtility.HasOutgoingChanges(c);
                                    if (hasOutgoingChanges)
                                    {
                                        this.numberOfComponentsOutgoingChanges++;
                                    }
                                    hasUnresolvedChanges = CheckLoadedComponentChangesUtility.HasUnresolvedChanges(c);
                                    if (hasUnresolvedChanges)
                                    {
                                        this.numberOfComponentsPendingChanges++;
                                    }
                                }
                            }

                            // notInLoadRuleList holds isComponentInLoadRule, so true means the
                            // component can be deleted without unloading.
                            notInLoadRuleList.Add(isComponentInLoadRule);
                            numberOfComponentsWithOutgoingList.Add(hasOutgoingChanges);
                            numberOfComponentsWithPendingList.Add(hasUnresolvedChanges);

                            if (!isComponentInLoadRule)
                            {
                                hasAllComponentsRemoved = false;
                            }
                        }
                    }
                }

                bool isConfirmed = false;
                
                numberOfSelectedComponents = components.Count;

                // Non-component items in the selection are ignored; if none remain, nothing
                // happens.
                if (numberOfSelectedComponents == 0)
                {
                    return;
                }
                    

                // When nothing needs unloading a plain OK/Cancel prompt is shown, with Cancel as
                // the default.
                if (hasAllComponentsRemoved)
                {
                    // confirm deletion
                    string message = CreateComponentRemoveMessage(tree);
                    MessageBoxResult result = MessageDialog.OkCancel(ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE, message, MessageBoxResult.Cancel);
                    if (result == MessageBoxResult.OK)
                    {
                        isConfirmed = true;
                    }
                }
                else
                {
                    isConfirmed = ConfirmUnloadAndDeleteComponent(tree);
                }

                if (isConfirmed)
                {
                    // Each extra confirmation runs only while the user is still agreeing, so
                    // declining any one stops the whole delete.
                    if (numberOfComponentsPendingChanges > 0)
                    {
                        isConfirmed = ConfirmLoseUnresolvedChanges();
                    }

                    if (isConfirmed && numberOfComponentsOutgoingChanges > 0)
                    {
                        isConfirmed = ConfirmLoseOutgoingChanges();
                    }
                }

                if (isConfirmed)
                {
                    int index = 0;
                    bool isSolutionClosed = false;
                    string solutionDir = ScmUtil.GetSolutionDirectory();
                    string workspaceItemId = FilesystemClient.DefaultInstance.CurrentSandbox;

                    List<ComponentWorkingCopy> sameComponents = new List<ComponentWorkingCopy>();
                    List<ComponentWorkingCopy> diffComponents = new List<ComponentWorkingCopy>();
                    // Example: the list [true, false, true] puts the first and third components in
                    // sameComponents and the second in diffComponents.
                    foreach (ComponentWorkingCopy component in components)
                    {
                        if (notInLoadRuleList[index])
                        {
                            sameComponents.Add(component);
                        }
                        else
                        {
                            diffComponents.Add(component);
                        }
                        index++;
                    }
                    
                    DeleteAllComponents(sameComponents);
                    foreach (ComponentWorkingCopy component in diffComponents)
                    {
                        // The open solution is closed at most once, and only if there is one,
                        // before the first component is unloaded.
                        if (!string.IsNullOrEmpty(solutionDir) && !isSolutionClosed)
                        {
                            ScmUtil.CloseSolution();
                            isSolutionClosed = true;
                        }

                        // Each component that needs unloading is handled one at a time against the
                        // current sandbox workspace.
                        UnloadAndDeleteComponent(workspaceItemId, component);
                    }
                }
            }
            // Also reached when the parameter is not a CustomTreeView; the early returns above
            // skip it.
            e.Handled = true;
        }
    }
}
