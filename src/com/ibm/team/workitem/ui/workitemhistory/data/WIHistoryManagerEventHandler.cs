/*
 * Keeps the work item history in step with repository and work item events by forwarding each one
 * to WIHistoryManager.DefaultInstance. A lazily created singleton subscribes in its constructor to
 * login and removal events from the repository mediator and to three work item mediator events. On
 * login, an OperationRunner with a hidden viewer runs WorkerRun, which queries the repository for
 * the ids already in history and refreshes those entries; WorkerCompleted then reports any error.
 * Items raised through OnAddtoWorkItemHistory are first fetched again from the repository, and
 * they are added only when that fetch returns true. Handlers trace exceptions instead of
 * rethrowing them.
 */
using System;
using System.Linq;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    /// <summary>
    /// This class will handle various events related to the <see cref="WIHistoryManager"/>
    /// </summary>
    public class WIHistoryManagerEventHandler
    {

        /// <summary>
        /// Created on first use by DefaultInstance; it stays null if the constructor throws, so the
        /// getter can return null and will try again on the next call.
        /// </summary>
        private static WIHistoryManagerEventHandler defaultInstance = null;
        /// <summary>
        /// Serializes the null check and the creation, so concurrent first calls build and
        /// subscribe only one instance.
        /// </summary>
        private static object lockinstance = new object();
        /// <summary>
        /// Field initializers run before the constructor body, so the mediator is already set when
        /// the constructor subscribes to it.
        /// </summary>
        private ITeamRepositoryEventMediator repositoryEventMediator = TeamPlatform.GetTeamRepositoryEventMediator();

        /// <summary>
        /// This method returns the default instance
        /// </summary>
        public static WIHistoryManagerEventHandler DefaultInstance
        {
            get
            {
                lock (lockinstance)
                {
                    if (defaultInstance == null)
                    {
                        try
                        {
                            defaultInstance = new WIHistoryManagerEventHandler();
                        }
                        catch (Exception ex)
                        {
                            // The failure is only traced, and callers receive null.
                            RTCTrace.Msg(TraceLevel.Error, "WIHistoryManagerEventHandler: Default instance could not be created. - " + ex);
                        }
                    }
                }
                return defaultInstance;
            }
        }

        /// <summary>
        /// Constructor which registers for following events 
        ///        1. RepositoryLoggedIn
        ///        2. RepositoryRemoved
        ///        3. OnUpdateWorkItemHistory
        ///        4. OnAddtoWorkItemHistory
        ///        5. OnWorkItemModified
        /// </summary>
        private WIHistoryManagerEventHandler()
        {
            repositoryEventMediator.RepositoryLoggedIn += this.repositoryEventMediator_RepositoryLoggedIn;
            repositoryEventMediator.RepositoryRemoved += this.repositoryEventMediator_RepositoryRemoved;
            // OnUpdateWorkItemHistory adds the sender as it is, OnAddtoWorkItemHistory fetches
            // fresh data before adding, and OnWorkItemModified updates existing entries from an
            // array.
            WorkItemEventMediator.DefaultInstance.OnUpdateWorkItemHistory += this.WIHistoryManager_AddWorkItemsToHistory;
            WorkItemEventMediator.DefaultInstance.OnAddtoWorkItemHistory += this.WIHistoryManager_AddUpdatedWorkItemsToHistory;
            WorkItemEventMediator.DefaultInstance.OnWorkItemModified += this.WIHistoryManager_UpdateWorkIteminHistory;
        }

         /// <summary>
        /// Event handler for RepositoryLoggedIn event
        /// Updates the WorkItemHistory
        /// </summary>
        private void repositoryEventMediator_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info,"WIHistoryManagerEventHandler: Entering repositoryEventMediator_RepositoryLoggedIn event handler");
            try
            {
                // The URL from the event is looked up again in the repository client, and that
                // client repository is the one the refresh uses.
                String repositoryUrl = e.repository.ConnectionInfo.RepositoryURI;
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                // Only starts the refresh; failures in the lookup or in starting the runner land
                // in the catch and are traced.
                this.UpdateWorkItemHistoryOperation(repository);
            }
            catch (Exception exc)
            {
                RTCTrace.Msg(TraceLevel.Error, "WIHistoryManager:repositoryEventMediator_RepositoryLoggedIn " + exc.Message);
            }
            RTCTrace.Msg(TraceLevel.Info,"WIHistoryManagerEventHandler: Exiting repositoryEventMediator_RepositoryLoggedIn event handler");
        }
        /// <summary>
        /// Event handler for RepositoryRemoved event
        /// Updates the WorkItemHistory
        /// </summary>
        private void repositoryEventMediator_RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            // Events without a repository are ignored.
            if (e.repository != null)
            {
                try
                {
                    String repositoryUrl = e.repository.ConnectionInfo.RepositoryURI;
                    // Drops the history entries held for that repository URL.
                    WIHistoryManager.DefaultInstance.RemoveHistoryEntry(repositoryUrl);              
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryManager:repositoryEventMediator_RepositoryRemoved " + exc.Message);
                }
            }
        }

        /// <summary>
        /// Method called for updating Work Item(Obtained from QueryClient) to History
        /// </summary>
        /// <param name="repository">
        /// <see cref="ITeamRepository"/>
        /// </param>
        private void UpdateWorkItemHistoryOperation(ITeamRepository repository)
        {
            // A hidden viewer runs the refresh without showing progress to the user.
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<ITeamRepository, object> operationRunner = new OperationRunner<ITeamRepository, object>(viewer);
            // WorkerRun gets the repository and a monitor, and WorkerCompleted receives the same
            // repository plus the result, the cancel flag and any error.
            operationRunner.Run(this.WorkerRun, repository, this.WorkerCompleted);
        }
        /// <summary>
        /// Worker Thread method to fetch the existing work items in history and queries it in repository
        /// </summary>
        /// <param name="repository">
        /// <see cref="ITeamRepository"/>
        /// </param>
        /// <param name="monitor">
        /// <see cref="IProgressMonitor"/>
        /// </param>
        private Object WorkerRun(ITeamRepository repository, IProgressMonitor monitor)
        {

            // Opens the monitor for this task; the finally block below closes it on every path.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 10);
            try
            {
                QueryClient qc = QueryClient.DefaultInstance;
                // Ids come from the history, not from the repository, so only items the user has
                // already visited get refreshed.
                int?[] ids = WIHistoryManager.DefaultInstance.GetHistoryIdListforRepository(repository.ConnectionInfo.RepositoryURI);
                if (ids != null && ids.Length > 0)
                {
                    // Queries the repository for exactly those ids, passing the arguments 0 and
                    // 50.
                    WorkItemSummaryPage swipage = qc.GetResults(0, 50, ids, repository,
                        new SubProgressMonitor(monitor, 1));
                    monitor.Worked(50);
                    // Cancellation is checked after the query and before any history entry is
                    // changed.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    //Update the items in the history
                    WIHistoryManager.DefaultInstance.UpdateHistoryEntries(swipage, repository, new SubProgressMonitor(monitor, 3));
                    // The returned page is not used by WorkerCompleted.
                    return swipage;
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

            // Reached when the history holds no ids for this repository, whether the list is null
            // or empty.
            return null;
        }

        /// <summary>
        /// Event Handler after completion of UpdateWorkItemHistory
        /// </summary>
        /// <param name="repositoryUrl">
        /// <see cref="ITeamRepository"/>
        /// </param>
        /// <param name="returnValue">
        /// <see cref="Object"/>
        /// </param>
        /// <param name="error"><see cref="Exception"/></param>
        private void WorkerCompleted(ITeamRepository repositoryUrl, Object returnValue, bool isCanceled, Exception error)
        {
            // A cancelled refresh is dropped silently.
            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                // Shows the inner exception's message when there is one, and otherwise the generic
                // fetch-failure text.
                ExceptionHandler.Handle(WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS,
                            (error.InnerException != null) ? error.InnerException.Message : WorkItemUILibraryResources.FETCH_WORKITEMS_FAILED,
                            error);
            }
        }
        /// <summary>
        /// Event Handler for AddWorkItemsToHistory event
        /// </summary>
        private void WIHistoryManager_AddWorkItemsToHistory(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // The event carries the wrapper in sender rather than in the event args; any other
                // sender type is ignored.
                WorkItemHistoryWrapper wiWrapper = sender as WorkItemHistoryWrapper;
                if (wiWrapper == null)
                {
                    return;
                }
                try
                {
                    // Adds the wrapper exactly as received, without going back to the repository.
                    WIHistoryManager.DefaultInstance.AddHistoryEntry(wiWrapper);
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryManager:WIHistoryManager_AddWorkItemsToHistory " + exc.Message);
                }
            }
        }

        /// <summary>
        /// Unlike the handler above, this path fetches current data for the item before it adds the
        /// item to history.
        /// </summary>
        private void WIHistoryManager_AddUpdatedWorkItemsToHistory(object sender, EventArgs e)
        {
            if (sender != null)
            {
                WorkItemHistoryWrapper wiWrapper = sender as WorkItemHistoryWrapper;
                if (wiWrapper == null)
                {
                    return;
                }
                try
                {
                    // Only exceptions raised while starting the runner are caught here; errors
                    // during the fetch arrive in AddWrapperToHistory.
                    this.FetchWorkItemAndUpdateHistory(wiWrapper);
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryManager:WIHistoryManager_AddUpdatedWorkItemsToHistory " + exc.Message);
                }
            }
        }
        /// <summary>
        /// Fetch the work item from the repository and update the history
        /// </summary>
        /// <param name="wiWrapper"><see cref="WorkItemHistoryWrapper"/></param>
        private void FetchWorkItemAndUpdateHistory(WorkItemHistoryWrapper wiWrapper)
        {
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<WorkItemHistoryWrapper, bool> operationRunner = new OperationRunner<WorkItemHistoryWrapper, bool>(viewer);
            // FetchWorkItemAndUpdateWrapper's bool result decides in AddWrapperToHistory whether
            // the entry is added.
            operationRunner.Run(this.FetchWorkItemAndUpdateWrapper, wiWrapper, this.AddWrapperToHistory);

        }
        /// <summary>
        /// Worker Thread method to fetch the work Item and pass it to the workerCompleted function
        /// </summary>
        private bool FetchWorkItemAndUpdateWrapper(WorkItemHistoryWrapper wiWrapper, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);
            try
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wiWrapper.RepositoryURL);
                // Without a known, logged-in repository the method skips the fetch and returns
                // false, so nothing is added.
                if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItem(wiWrapper.ItemId, repository,
                        true, false, false, false, new SubProgressMonitor(monitor, 50));

                    // Builds the wrapper's fields from the fetched work item, splitting the
                    // remaining progress in half with the fetch.
                    wiWrapper = WorkItemWrapperUtil.GetWorkItemWrapper(workItem, wiWrapper, repository, new SubProgressMonitor(monitor, 50));

                    // True tells the completion callback to add the entry.
                    return true;
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return false;
        }

        /// <summary>
        /// Event Handler after completion updating of wrapper
        /// </summary>
        /// <param name="wiWrapper">
        /// <see cref="WorkItemHistoryWrapper"/>
        /// </param>
        /// <param name="error">
        /// <see cref="Exception"/>
        /// </param>
        private void AddWrapperToHistory(WorkItemHistoryWrapper wiWrapper, bool returnValue, bool isCanceled, Exception error)
        {
            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                // A failed fetch is only traced as a warning, and the item is left out of history,
                // whereas WorkerCompleted reports its errors through ExceptionHandler.
                RTCTrace.Msg(TraceLevel.Warning, "WIHistoryManager:AddWrapperToHistory:: Cannot add Work item to history" + error.Message);
                return;
            }

            // Add to Work Item history.
            if (returnValue == true)
            {
                // Adds the wrapper that was passed to Run.
                WIHistoryManager.DefaultInstance.AddHistoryEntry(wiWrapper);
            }
        }

        /// <summary>
        /// Event Handler for UpdateWorkIteminHistory event
        /// </summary>
        private void WIHistoryManager_UpdateWorkIteminHistory(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // Here sender is an array of wrappers, not a single wrapper; anything else, or an
                // empty array, is ignored.
                WorkItemHistoryWrapper[] vcHistoryEntries = sender as WorkItemHistoryWrapper[];
                if (vcHistoryEntries == null || vcHistoryEntries.Length == 0)
                {
                    return;
                }
                try
                {
                    // One try wraps the whole loop, so an exception stops it and the entries after
                    // the failing one are not updated.
                    foreach (WorkItemHistoryWrapper wrapper in vcHistoryEntries)
                    {
                        WIHistoryManager.DefaultInstance.UpdateHistoryEntry(wrapper);
                    }
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Error, "WIHistoryTreeDataProvider:WIHistoryDataProvider_UpdateWorkIteminHistory " + exc.Message);
                }
            }
        }
    }
}
