/*
 * Reacts to current work item changes and new change sets by prompting for, and running,
 * operations on the change sets linked to a work item in the pending changes view. Work item
 * change events can suspend the old item's active change sets and resume the new item's suspended
 * ones. A status change to Resolved offers suspend first, then deliver. A new change set in the
 * current work item's repository is linked to that work item through an OperationRunner. These UI
 * paths do nothing while no pending changes view is open.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using com.ibm.team.workitem.common.events;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.filesystem.client;
using System.Windows.Threading;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.scm.workitem.handlers
{
    public class CurrentWorkItemChangedHandler
    {
        /// <summary>
        /// Subscribes to shared mediators and never unsubscribes, so handlers stay attached for the
        /// lifetime of the mediators.
        /// </summary>
        public CurrentWorkItemChangedHandler()
        {
            FilesystemEventMediator.DefaultInstance.NewChangeSetAdded += new EventHandler<NewChangeSetAddedEventArgs>(OnNewChangeSetAdded);
            WorkItemEventMediator.DefaultInstance.OnCurrentWorkItemChanged += new EventHandler(OnCurrentWorkItemChanged);
            WorkItemEventMediator.DefaultInstance.OnCurrentWorkStatusChanged += new EventHandler(OnCurrentWorkStatusChanged);
        }
        
        private void OnCurrentWorkItemChanged(object sender, EventArgs e)
        {
            CurrentWorkItemEventArgs cWorkItemEventArgs = e as CurrentWorkItemEventArgs;
            // Events raised with plain EventArgs, or arriving with no open pending changes view,
            // are ignored.
            if (cWorkItemEventArgs == null || PendingChangesView == null)
            {
                return;
            }

            // The old item's change sets that are still in the workspace are looked up first. Each
            // prompt defaults to No, so suspending needs an explicit Yes.
            if (cWorkItemEventArgs.OldCurrentWorkItem != null)
            {
                List<PCTreeItem> associatedCSs = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(cWorkItemEventArgs.OldCurrentWorkItem.WorkItemItemID, PCTreeItemType.InWorkspaceChangeSet);
                if (associatedCSs != null && associatedCSs.Count > 0)
                {
                    System.Windows.MessageBoxResult rerult = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmMessage, System.Windows.MessageBoxResult.No);
                    if (rerult == System.Windows.MessageBoxResult.Yes)
                    {
                        SuspendChangeSetHandler handler = new SuspendChangeSetHandler(PendingChangesView, associatedCSs, FilesystemOperationInVSContextManager.DefaultInstance);
                        handler.ExecuteCommandExplicitly(sender);
                    }
                }
            } 

            // This runs independently of the suspend step. One switch can therefore show both the
            // suspend prompt and the resume prompt, the resume prompt covering the new item's
            // suspended change sets.
            if (cWorkItemEventArgs.NewCurrentWorkItem != null)
            {
                List<PCTreeItem> associatedCSs = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(cWorkItemEventArgs.NewCurrentWorkItem.WorkItemItemID, PCTreeItemType.SuspendedChangeSet);
                if (associatedCSs != null && associatedCSs.Count > 0)
                {
                    System.Windows.MessageBoxResult rerult = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkActivateConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkActivateConfirmMessage, System.Windows.MessageBoxResult.No);
                    if (rerult == System.Windows.MessageBoxResult.Yes)
                    {
                        ResumeChangeSetHandler handler = new ResumeChangeSetHandler(PendingChangesView, associatedCSs, FilesystemOperationInVSContextManager.DefaultInstance);
                        handler.ExecuteCommandExplicitly(sender);
                    }
                }
            }
        }

        private void OnCurrentWorkStatusChanged(object sender, EventArgs e)
        {
            CurrentWorkItemStatusChangedEventArgs cWorkItemStatusChangedEventArgs = e as CurrentWorkItemStatusChangedEventArgs;
            if (cWorkItemStatusChangedEventArgs == null || PendingChangesView == null)
            {
                return;
            }

            // Only the Resolved state triggers anything. Accepting the suspend prompt returns at
            // once, so the deliver prompt below is skipped.
            if (cWorkItemStatusChangedEventArgs.CurrentWorkItemState == CurrentWorkItemState.Resolved)
            {
                List<PCTreeItem> associatedCSs = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(cWorkItemStatusChangedEventArgs.CurrentWorkItem.WorkItemItemID, PCTreeItemType.InWorkspaceChangeSet);
                if (associatedCSs != null && associatedCSs.Count > 0)
                {
                    System.Windows.MessageBoxResult rerult = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkSuspendConfirmMessage, System.Windows.MessageBoxResult.No);
                    if (rerult == System.Windows.MessageBoxResult.Yes)
                    {
                        SuspendChangeSetHandler handler = new SuspendChangeSetHandler(PendingChangesView, associatedCSs, FilesystemOperationInVSContextManager.DefaultInstance);
                        handler.ExecuteCommandExplicitly(sender);
                        return;
                    }
                }
            }

            // Reached for Resolved only when the suspend prompt was declined or found no
            // in-workspace change sets. The same change sets are then offered for delivery.
            if (cWorkItemStatusChangedEventArgs.CurrentWorkItemState == CurrentWorkItemState.Resolved)
            {
                List<PCTreeItem> associatedCSs = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(cWorkItemStatusChangedEventArgs.CurrentWorkItem.WorkItemItemID, PCTreeItemType.InWorkspaceChangeSet);
                if (associatedCSs != null && associatedCSs.Count > 0)
                {
                    System.Windows.MessageBoxResult rerult = MessageDialog.YesNo(PendingChangesView, FilesystemUIResourceUtil.CurrentWorkDeliverConfirmTitleStr, FilesystemUIResourceUtil.CurrentWorkDeliverConfirmMessage, System.Windows.MessageBoxResult.No);
                    if (rerult == System.Windows.MessageBoxResult.Yes)
                    {
                        ExternalDeliverHandler handler = new ExternalDeliverHandler(PendingChangesView, associatedCSs);
                        handler.ExecuteCommandExplicitly(sender);
                    }
                }
            }
        }

        private void OnNewChangeSetAdded(object sender, NewChangeSetAddedEventArgs e)
        {
            WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
            // Change sets created in a repository other than the current work item's are left
            // without an association.
            if (currentWork == null || !currentWork.RepositoryURL.Equals(e.RepoURL))
            {
                return;
            }

            // Progress goes to the Visual Studio status bar through the dispatcher of the calling
            // thread. When the work completes, FinishAssocateCurrentWork receives its result or
            // exception.
            IProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems);
            OperationRunner<NewChangeSetAddedEventArgs, bool> runner = new OperationRunner<NewChangeSetAddedEventArgs, bool>(viewer);
            runner.Run(this.AssocateCurrentWork, e, this.FinishAssocateCurrentWork);
        }

        /// <summary>
        /// Reads the current work item again instead of trusting the check in OnNewChangeSetAdded.
        /// If the item has been cleared or moved to another repository by then, it returns false
        /// and associates nothing.
        /// </summary>
        private bool AssocateCurrentWork(NewChangeSetAddedEventArgs argument, IProgressMonitor monitor)
        {
            // The monitor is given 100 units; 70 are reported after the association, and Done
            // closes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.AssociateWorkItems, 100);
            try
            {
                WorkItemHistoryWrapper currentWork = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;
                if (currentWork == null || !currentWork.RepositoryURL.Equals(argument.RepoURL))
                {
                    return false;
                }
                FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepoURL, argument.WorkspaceId, argument.ChangeSetId, currentWork.ItemId, monitor);
                monitor.Worked(70);
                // Checks for cancellation after the association call has finished, so a cancel at
                // this point does not undo a link already added.
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                // Runs on every exit path, including the early false return and any exception from
                // AddWorkItem.
                monitor.Done();
            }
            return true;
        }

        /// <summary>
        /// Only an exception produces feedback, an error dialog with no owner. A false result or a
        /// cancellation passes silently.
        /// </summary>
        private void FinishAssocateCurrentWork(NewChangeSetAddedEventArgs argument, bool result, bool iscanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
        }

        /// <summary>
        /// Read anew on every access, so each handler sees whichever pending changes view is
        /// current, or null if none.
        /// </summary>
        private AbstractPendingChangesControl PendingChangesView
        {
            get
            {
                return FilesystemClientUIEnvironment.CurrentPendingChangesView;
            }
        }
    }
}
