/*
 * Associates the current work item with each change set reported by the filesystem mediator's
 * new-change-set event when both belong to the same repository. The constructor subscribes, and
 * the event handler starts an operation runner with a status viewer for progress. The worker
 * checks the current work item again before calling the work item client, so a work item cleared
 * or switched in between leaves the change set unassociated. Only exceptions reach the user,
 * through an error dialog in the finish callback.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.workitemhistory.currentwork;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    public class NewChangeSetAddedEventHandler
    {

        /// <summary>
        /// Each instance constructed adds its own subscription.
        /// </summary>
        public NewChangeSetAddedEventHandler()
        {
            FilesystemEventMediator.DefaultInstance.NewChangeSetAdded += new EventHandler<NewChangeSetAddedEventArgs>(OnNewChangeSetAdded);
        }

        /// <summary>
        /// Handles the New ChangeSetAdded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnNewChangeSetAdded(object sender, NewChangeSetAddedEventArgs e)
        {
            
            // Curent Work Item for the Repository is not null
            WorkItemHistoryWrapper wiw = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;

            // The repository URLs must match exactly; otherwise nothing is started.
            if (wiw == null || !wiw.RepositoryURL.Equals(e.RepoURL))
            {
                return;
            }
            // CurrentDispatcher belongs to the thread raising the event, so the status viewer is
            // tied to that thread.
            Dispatcher d = Dispatcher.CurrentDispatcher;
            IProgressViewer t = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(d, FilesystemUIResourceUtil.AssociateWorkItems);
            OperationRunner<NewChangeSetAddedEventArgs, bool> OP = new OperationRunner<NewChangeSetAddedEventArgs, bool>(t);
            OP.Run(AssociateCurrentWork, e,
                FinishAssocateCurrentWork);
        }
        /// <summary>
        ///Gets the Pending Changes View
        /// </summary>
        private AbstractPendingChangesControl PendingChangesView
        {

            get
            {
                return FilesystemClientUIEnvironment.CurrentPendingChangesView;
            }
        }

        /// <summary>
        /// It adds the current work item to the Changeset
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private bool AssociateCurrentWork(NewChangeSetAddedEventArgs argument, IProgressMonitor monitor)
        {

            // Progress is 100 units; 70 are reported after the association, and Done closes the
            // rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.AssociateWorkItems, 100);
            try
            {
                WorkItemHistoryWrapper wiw = CurrentWorkItemManager.DefaultInstance.CurrentWorkItem;

                // The repository URL check is repeated here; false skips the association.
                if (wiw == null || !wiw.RepositoryURL.Equals(argument.RepoURL))
                  return false;
                 

                // The association uses the work item's ItemId, not its numeric id.
                FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepoURL, argument.WorkspaceId, argument.ChangeSetId, wiw.ItemId, monitor);
            
                monitor.Worked(70);

                // Cancellation is only checked after AddWorkItem has returned.
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                // Runs on every exit, including a thrown AddWorkItem call.
                monitor.Done();
            }
            return true;
        }

        /// <summary>
        /// Finishes the Associate Current Work
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="result"></param>
        /// <param name="iscanceled"></param>
        /// <param name="exception"></param>
        private void FinishAssocateCurrentWork (NewChangeSetAddedEventArgs argument, bool result, bool iscanceled,Exception exception)
        {
        // A false result or a cancelled run produces no message; only an exception opens a dialog.
        if (exception != null)
        {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems
                    , ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
        }
    }

}
