/*
 * Binds the StartCurrentWork command, which makes a chosen work item the current work item. Both
 * handlers recognize three senders: an explorer control with its selection; a MenuItem whose
 * CommandParameter is either a history TreeView or a search-result wrapper; and a contributed menu
 * item whose Tag holds the linked work item. CanExecute requires a sandbox and turns the command
 * off when the chosen item is already current, matched by item ID and repository URL. Executed
 * builds or takes a WorkItemHistoryWrapper and hands it, with a connected repository, to the
 * CurrentWorkItemManager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using com.ibm.team.workitem.ui.workitemhistory.data;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.bindings
{
    public class StartCurrentWorkItemBinding : AbstractWICommandBinding
    {
        public StartCurrentWorkItemBinding()
        {
            Command = WorkItemCommands.StartCurrentWork;
            Executed += StartCurrentWorkItemBinding_Executed;
            CanExecute += StartCurrentWorkItemBinding_CanExecute;
        }

        /// <summary>
        /// Several early returns leave e.CanExecute at its incoming value. For a freshly raised
        /// event that value is false, so those cases stay disabled.
        /// </summary>
        private void StartCurrentWorkItemBinding_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Without a sandbox, the command is disabled for every sender.
            if (!CurrentWorkItemManager.DefaultInstance.IsSandboxSet())
            {
                e.CanExecute = false;
                return;
            }

            if (sender is IWorkItemExplorer)
            {
                // Defaults to false so that every exit in this branch leaves it off unless exactly
                // one item is selected.
                e.CanExecute = false;

                IWorkItemExplorer control = sender as IWorkItemExplorer;
                if (control == null)
                {
                    return;
                }
                if (control != null && control.GetSelectedItems() != null)
                {
                    List<WorkItemListViewItem> selectedItems = control.GetSelectedItems();
                    // Multi-selection disables the command, because only one item can be current.
                    if (selectedItems != null && selectedItems.Count == 1)
                    {
                        e.CanExecute = true;
                        WorkItemListViewItem selectedItem = selectedItems[0];
                        WorkItemHistoryWrapper workItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                        // Both the item ID and the repository must match to disable the command.
                        // The same item ID in another repository still leaves it enabled.
                        if (selectedItem != null && workItem != null &&
                            selectedItem.ItemId == workItem.ItemId &&
                            (selectedItem.ProjectArea.Parent.ConnectionInfo.RepositoryURI == workItem.RepositoryURL))
                        {
                            e.CanExecute = false;
                            return;
                        }

                    }
                }
            }
            else if (sender is MenuItem) // have to check which tree view 
            {
                MenuItem menuParameter = sender as MenuItem;
                if (menuParameter == null)
                {
                    return;
                }

                // The CommandParameter tells which view raised the menu: a TreeView means the
                // history tree, and anything else is tried as a search-result wrapper.
                TreeView customTreeView = menuParameter.CommandParameter as TreeView;
                if (customTreeView != null)
                {
                    // History Tree View
                    WIHistoryTreeItem selectedItem = customTreeView.SelectedItem as WIHistoryTreeItem;
                    if (selectedItem == null)
                    {
                        return;
                    }
                    WorkItemHistoryWrapper selectedWorkItemWrapper = selectedItem.Handle as WorkItemHistoryWrapper;
                    if (selectedWorkItemWrapper == null)
                    {
                        return;
                    }

                    e.CanExecute = true;

                    WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                    if (currentWorkItem != null &&
                       selectedWorkItemWrapper.ItemId == currentWorkItem.ItemId &&
                       (selectedWorkItemWrapper.RepositoryURL == currentWorkItem.RepositoryURL))
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
                else
                {
                    WorkItemDisplayWrapper wiDisplayWrapper = menuParameter.CommandParameter as WorkItemDisplayWrapper;
                    if (wiDisplayWrapper == null)
                    {
                        return;
                    }

                    e.CanExecute = true;
                    WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                    // Search results compare WorkItemItemID, not the numeric work item ID, against
                    // the current item's ItemId.
                    if (currentWorkItem != null &&
                       wiDisplayWrapper.WorkItemItemID == currentWorkItem.ItemId &&
                       (wiDisplayWrapper.RepositoryURL == currentWorkItem.RepositoryURL))
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
            }
            else // For explore work item links
            {
                // Any remaining sender must be a ContributedMenuItem carrying the link's history
                // wrapper in its Tag; other senders leave CanExecute unchanged.
                ContributedMenuItem contMenuItem = sender as ContributedMenuItem;

                if (contMenuItem == null)
                {
                    return;
                }

                Object tagVal = contMenuItem.Tag;
                if (tagVal == null)
                {
                    return;
                }

                WorkItemHistoryWrapper selectedLink = tagVal as WorkItemHistoryWrapper;

                if (selectedLink == null)
                {
                    return;
                }

                e.CanExecute = true;
                WorkItemHistoryWrapper currentWorkItem = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                if (currentWorkItem != null &&
                    selectedLink.ItemId == currentWorkItem.ItemId &&
                   (selectedLink.RepositoryURL == currentWorkItem.RepositoryURL))
                {
                    e.CanExecute = false;
                }
            }
        }


        /// <summary>
        /// Collects a wrapper and a repository for the chosen item by the same sender rules as
        /// CanExecute, then starts work only when both exist and the repository is connected.
        /// </summary>
        public void StartCurrentWorkItemBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WorkItemHistoryWrapper selectedWorkItemWrapper = null;
            ITeamRepository repo = null;
            if (sender is IWorkItemExplorer)
            {
                IWorkItemExplorer control = sender as IWorkItemExplorer;

                if (control == null)
                {
                    return;
                }

                if (control != null && control.GetSelectedItems() != null)
                {
                    List<WorkItemListViewItem> selectedItems = control.GetSelectedItems();
                    // A selection of any size other than one leaves the wrapper null, so nothing
                    // starts.
                    if (selectedItems.Count == 1)
                    {
                        WorkItemListViewItem selectedItem = selectedItems[0];
                        // The connection is checked against the item's own repository URI, using
                        // the explorer's control as the UI owner.
                        repo = RepositoryConnectionUtils.ValidateRepositoryConnection(control.WorkItemControl(),
                            selectedItem.ProjectArea.Parent.ConnectionInfo.RepositoryURI);
                        if (repo == null)
                        {
                            return;
                        }
                        // A new wrapper is built from the list item because the explorer holds
                        // list items, not history wrappers. The project area and type are copied
                        // so the current work keeps that context.
                        selectedWorkItemWrapper = new WorkItemHistoryWrapper(repo.ConnectionInfo.RepositoryURI, 
                            selectedItem.ItemId, selectedItem.Summary,
                            selectedItem.Id, repo);
                        selectedWorkItemWrapper.ProjectArea = selectedItem.ProjectArea;
                        selectedWorkItemWrapper.ProjectAreaItemId = selectedItem.ProjectArea.DTO.ItemId;
                        selectedWorkItemWrapper.Type = selectedItem.WorkItemType;
                    }
                }
            }
            else if (sender is MenuItem) // have to check which tree view 
            {
                MenuItem menuParameter = sender as MenuItem;
                if (menuParameter == null)
                {
                    return;
                }

                TreeView customTreeView = menuParameter.CommandParameter as TreeView;
                if (customTreeView != null)
                {
                    WIHistoryTreeItem selectedItem = customTreeView.SelectedItem as WIHistoryTreeItem;
                    if (selectedItem == null)
                    {
                        return;
                    }
                    selectedWorkItemWrapper = selectedItem.Handle as WorkItemHistoryWrapper;

                    repo = RepositoryConnectionUtils.ValidateRepositoryConnection(menuParameter, selectedWorkItemWrapper.RepositoryURL);
                }
                else // From the search result
                {
                    WorkItemDisplayWrapper wiWrapper = menuParameter.CommandParameter as WorkItemDisplayWrapper;
                    if (wiWrapper == null)
                    {
                        return;
                    }
                    repo = RepositoryConnectionUtils.ValidateRepositoryConnection(menuParameter,
                        wiWrapper.RepositoryURL);
                    int id = 0;
                    // TryParse sets id to 0 when the ID text is not an integer, so the wrapper is
                    // then built with 0.
                    int.TryParse(wiWrapper.WorkItemID.ToString(), out id);
                    selectedWorkItemWrapper = new WorkItemHistoryWrapper(wiWrapper.WorkItemItemID, wiWrapper.Summary, id, repo);
                }
            }
            else 
            {
                ContributedMenuItem contMenuItem = sender as ContributedMenuItem;

                if (contMenuItem == null)
                {
                    return;
                }
                Object tagVal = contMenuItem.Tag; // Tag contains the link starts executed command
                if (tagVal == null)
                {
                    return;
                }
                // Tag holds the wrapper directly, so no new wrapper is built for links.
                selectedWorkItemWrapper = tagVal as WorkItemHistoryWrapper;
                repo = RepositoryConnectionUtils.ValidateRepositoryConnection(contMenuItem, 
                    selectedWorkItemWrapper.RepositoryURL);
            }

            // If any of the three conditions fails, the command ends without changing the current
            // work item.
            if (selectedWorkItemWrapper != null && repo != null && repo.State == TeamRepositoryState.Connected)
            {
                CurrentWorkItemManager.DefaultInstance.SetCurrentWorkItemOperation(selectedWorkItemWrapper, repo);
            }
            return; 
        }

        /// <summary>
        /// Runs the same check as the CanExecute handler on the caller's event args and returns
        /// what it left in e.CanExecute.
        /// </summary>
        public override bool CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            StartCurrentWorkItemBinding_CanExecute(sender, e);
            return e.CanExecute;
        }
    }
}
