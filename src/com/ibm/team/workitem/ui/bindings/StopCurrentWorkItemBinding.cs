/*
 * Enables and runs the stop-current-work command for three kinds of sender: a work item explorer,
 * a MenuItem whose CommandParameter is either a history TreeView or a WorkItemDisplayWrapper, and
 * a ContributedMenuItem that carries a WorkItemHistoryWrapper in its Tag. CanExecute turns the
 * command on only when the shared CurrentWorkItemManager has a sandbox set and the sender's item
 * matches the manager's current work item by item ID and repository URL. Executed resolves the
 * same item into a WorkItemHistoryWrapper, validates a repository connection for it, and hands it
 * to an OperationRunner that uses a hidden progress viewer. The runner receives SaveWorkItem as
 * the work and SetCurrentWorkItem as the callback, and that callback asks the manager to
 * deactivate the current work. CanExecuteCommand reuses the routed CanExecute logic, so callers
 * outside routed events get the same answer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.workitemhistory.data;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.bindings
{
    public class StopCurrentWorkItemBinding : AbstractWICommandBinding
    {

        public StopCurrentWorkItemBinding()
        {
            // Ties this binding to the StopCurrentWork routed command, so the two handlers wired
            // below answer only for that command.
            base.Command = WorkItemCommands.StopCurrentWork;         
            this.Executed += new ExecutedRoutedEventHandler(StopCurrentWorkItemBinding_Executed);
            this.CanExecute += new CanExecuteRoutedEventHandler(StopCurrentWorkItemBinding_CanExecute);
        }

        private void StopCurrentWorkItemBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            // With no sandbox, the command stays disabled for every sender, and the selection is
            // never examined.
            if (!CurrentWorkItemManager.DefaultInstance.IsSandboxSet())
            {
                e.CanExecute = false;
                return;
            }

            // For an explorer only the first selected item is compared, so a multi-selection is
            // enabled whenever its first item is the current work item.
            if (sender is IWorkItemExplorer)
            {                
                IWorkItemExplorer w = sender as IWorkItemExplorer; 
                if (w != null && w.GetSelectedItems() != null)
                {
                    List<WorkItemListViewItem> items = w.GetSelectedItems();
                    if (items != null && items.Count > 0)
                    {
                        WorkItemListViewItem i = items[0];
                        
                        WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                        // Both the item ID and the repository URI of the item's project area
                        // connection must match, so the same item ID from another repository
                        // leaves the command disabled.
                        if (currentWork != null && i != null && i.ItemId == currentWork.ItemId && i.ProjectArea.Parent.ConnectionInfo.RepositoryURI == currentWork.RepositoryURL)
                        {
                            e.CanExecute = true;
                            return;
                        }                        
                    }                   
                }
            }
            else if (sender is MenuItem)
            {                
                MenuItem mi = sender as MenuItem;
                if (mi == null)
                    return;
                
                // A MenuItem's CommandParameter is either a TreeView from the history view or a
                // WorkItemDisplayWrapper; a TreeView's selected node must be a WIHistoryTreeItem
                // whose Handle is a WorkItemHistoryWrapper.
                TreeView tree = mi.CommandParameter as TreeView;
                if (tree != null)
                {
                    WIHistoryTreeItem WIHistoryTreeItem = tree.SelectedItem as WIHistoryTreeItem;
                    if (WIHistoryTreeItem == null)
                        return;

                    WorkItemHistoryWrapper WIHistoryWrapper = WIHistoryTreeItem.Handle as WorkItemHistoryWrapper;
                    if (WIHistoryWrapper == null)
                        return;

                    WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                    if (currentWork != null && WIHistoryWrapper.ItemId == currentWork.ItemId && WIHistoryWrapper.RepositoryURL == currentWork.RepositoryURL)
                    {
                        e.CanExecute = true;
                        return;
                    }


                }
                else
                {
                    WorkItemDisplayWrapper w = mi.CommandParameter as WorkItemDisplayWrapper;
                    if (w == null)
                        return;

                    // The flag is set to false before the comparison, so a display wrapper for any
                    // other item leaves the command off.
                    e.CanExecute = false;
                    
                    WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                    if (currentWork != null && w.WorkItemItemID == currentWork.ItemId && w.RepositoryURL == currentWork.RepositoryURL)
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
            }
            else if (sender is ContributedMenuItem)
            {
                ContributedMenuItem dynamicMenuItem = sender as ContributedMenuItem;                
                if (dynamicMenuItem == null)
                    return;
                // A null Tag, or a Tag that is not a WorkItemHistoryWrapper, returns without
                // setting the flag, so it keeps its prior value, which is false by default for
                // routed command arguments.
                object tag = dynamicMenuItem.Tag;
                if (tag == null)
                    return;
                WorkItemHistoryWrapper wiWrapper = tag as WorkItemHistoryWrapper;                
                if (wiWrapper == null)
                    return;

                WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;

                if (currentWork != null && wiWrapper.ItemId == currentWork.ItemId && wiWrapper.RepositoryURL == currentWork.RepositoryURL)
                {
                    e.CanExecute = true;
                    return;              
                }
            }          
        }

        /// <summary>
        /// Builds currentWork and repository using the same three sender cases as CanExecute, then
        /// saves only when both are set; this method does not compare the item with the manager's
        /// current work item again.
        /// </summary>
        public void StopCurrentWorkItemBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WorkItemHistoryWrapper currentWork = null;
            ITeamRepository repository = null;

            if (sender is IWorkItemExplorer)
            {
                IWorkItemExplorer w = sender as IWorkItemExplorer;
                if (w == null)
                    return;
               
                if (w != null && w.GetSelectedItems() != null)
                {
                    List<WorkItemListViewItem> wi = w.GetSelectedItems();
                    if (wi.Count > 0)
                    {
                        WorkItemListViewItem item = wi[0];

                        // When no valid connection comes back, the command ends here without
                        // saving.
                        repository = RepositoryConnectionUtils.ValidateRepositoryConnection(w.WorkItemControl(), item.ProjectArea.Parent.ConnectionInfo.RepositoryURI);
                        if (repository == null)
                            return;
                        // In the explorer path a new wrapper is built from the list item, and it
                        // copies the project area, its item ID and the type;
                        // GetStopWorkingActionID reads ProjectArea and Type.
                        currentWork = new WorkItemHistoryWrapper(repository.ConnectionInfo.RepositoryURI, item.ItemId, item.Summary, item.Id, repository);
                        currentWork.ProjectArea = item.ProjectArea;
                        currentWork.ProjectAreaItemId = item.ProjectArea.DTO.ItemId;
                        currentWork.Type = item.WorkItemType;

                    }
                }
            }
            else if (sender is MenuItem)
            {
                MenuItem mi = sender as MenuItem;
                if (mi == null)
                    return;

                TreeView tree = mi.CommandParameter as TreeView;
                if (tree != null)
                {
                    WIHistoryTreeItem WIHistoryTreeItem = tree.SelectedItem as WIHistoryTreeItem;
                    if (WIHistoryTreeItem == null)
                        return;

                    WorkItemHistoryWrapper WIHistoryWrapper = WIHistoryTreeItem.Handle as WorkItemHistoryWrapper;
                    if (WIHistoryWrapper == null)
                        return;

                    // The history wrapper is reused as it is; a null repository is caught by the
                    // final check rather than here.
                    repository = RepositoryConnectionUtils.ValidateRepositoryConnection(mi, WIHistoryWrapper.RepositoryURL);
                    currentWork = WIHistoryWrapper;
                }
                else
                {
                    WorkItemDisplayWrapper w = mi.CommandParameter as WorkItemDisplayWrapper;
                    if (w == null)
                        return;

                    repository = RepositoryConnectionUtils.ValidateRepositoryConnection(mi, w.RepositoryURL);
                    int wiId = 0;
                    // The ID goes through its string form; if parsing fails, wiId stays 0. For
                    // example, a non-numeric WorkItemID produces a wrapper whose ID is 0.
                    Int32.TryParse(w.WorkItemID.ToString(), out wiId);
                    currentWork = new WorkItemHistoryWrapper(w.WorkItemItemID, w.Summary, wiId, repository);
                    
                }
            }
            else if (sender is ContributedMenuItem)
            {
                ContributedMenuItem dynamicMenuItem = sender as ContributedMenuItem;
                if (dynamicMenuItem == null)
                    return;
                object tag = dynamicMenuItem.Tag;
                if (tag == null)
                    return;
                WorkItemHistoryWrapper wiWrapper = tag as WorkItemHistoryWrapper;
                if (wiWrapper == null)
                    return;
                
                repository = RepositoryConnectionUtils.ValidateRepositoryConnection(dynamicMenuItem, wiWrapper.RepositoryURL);
                currentWork = wiWrapper;
            }

            // Both must be present; a sender of none of the three kinds, or a failed connection,
            // leaves nothing to save.
            if (currentWork != null && repository != null)
            {
                SaveCurrentWorkItemOperation(currentWork);
            }
        }


        private void SaveCurrentWorkItemOperation(WorkItemHistoryWrapper wiWrapper)
        {
            // The runner calls SaveWorkItem with the wrapper and a monitor. It then calls
            // SetCurrentWorkItem with the wrapper, the returned WorkItemDTO, a cancel flag and any
            // error.
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<WorkItemHistoryWrapper, WorkItemDTO> save = new OperationRunner<WorkItemHistoryWrapper, WorkItemDTO>(viewer);
            save.Run(SaveWorkItem, wiWrapper, SetCurrentWorkItem);
        }


        private WorkItemDTO SaveWorkItem(WorkItemHistoryWrapper wiWrapper, IProgressMonitor monitor)
        {
            // Begins 10 units of work under the start-working label, and the returned monitor
            // replaces the one passed in; the finally block calls Done even if something in
            // between throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.Current_WorkItem_Start_Working, 10);

            ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, wiWrapper.RepositoryURL);
            WorkItemDTO saveddWI = null;
            try
            {
            }
            finally
            {
                monitor.Done();
            }
            
            // Returns null; SetCurrentWorkItem never reads the DTO, so deactivation depends only
            // on the cancel flag and the error.
            return saveddWI;
        }

        /// <summary>
        /// Scans the action values for the wrapper's type in its current state and returns the
        /// first one, in array order, whose ID ends with "StopWorking" or whose label ends with
        /// "Stop Working", ignoring case under the current culture. It returns null when the state
        /// or its identifier is null, when no values come back, or when nothing matches.
        /// </summary>
        private string GetStopWorkingActionID(WorkItemHistoryWrapper wiWrapper)
        {
            if (wiWrapper.State != null && wiWrapper.State.Identifier != null)
            {
                UIItemDTO[] actionValues = WorkItemClient.DefaultInstance.GetValues(wiWrapper.ProjectArea,
                                                                              wiWrapper.Type.Identifier, "actionValues", null, null, wiWrapper.State.Identifier,
                                                                              null, null);
                if ((actionValues != null) && (actionValues.Length > 0))
                {
                    foreach (com.ibm.team.workitem.query.rest.dto.UIItemDTO value in actionValues)
                    {
                        string id = value.Id;
                        // For each value the ID is checked first, and the label only when the ID
                        // fails; for example, an ID ending in "stopworking" matches whatever its
                        // label says.
                        if ((id.EndsWith("StopWorking", StringComparison.CurrentCultureIgnoreCase)))
                        {
                            return value.Id;
                        }
                        else if (value.Label.EndsWith("Stop Working", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return value.Id;
                        }
                    }
                }
            }
            return null;
        }
   
        /// <summary>
        /// Cancellation or an error from the operation skips deactivation without notice.
        /// Exceptions from ValidateAndDeactivateCurrentWork are written to the trace as warnings
        /// and do not reach the runner.
        /// </summary>
        private void SetCurrentWorkItem(WorkItemHistoryWrapper wiWrapper, WorkItemDTO workItem, bool isCanceled, Exception error)
        {
            if (isCanceled)
                return;
            if (error != null)
                return;
            try
            {
                CurrentWorkItemManager.DefaultInstance.ValidateAndDeactivateCurrentWork(wiWrapper);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "StartCurrentWorkItemBinding::SaveCompleted: error " + e.ToString());
            }
        }

        /// <summary>
        /// Passes the caller's arguments to the routed handler and returns whatever flag it set;
        /// when the handler sets nothing, the prior value of e.CanExecute comes back unchanged.
        /// </summary>
        public override bool CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            StopCurrentWorkItemBinding_CanExecute(sender, e);
            return e.CanExecute;
        }
    }
}
