/*
 * Turns the two planned-items commands on a plan into a fetch-and-display flow. Each binding
 * factory pairs a routed command with an executed handler and with a can-execute handler that
 * always enables it. The executed handler accepts only a PlanWrapper whose IsPlan is true. It then
 * hands the plan to an OperationRunner together with a progress dialog, a worker and a completion
 * callback that both commands share. The workers fill a ShowWorkItemsWrapper with a title, the
 * work item URLs and the project area, and the completion callback reports a cancel, an error or
 * an empty list, or else shows the items.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.util;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.plan.workitem.commands
{
    public class PlansWorkItemCommandHandlers
    {
        /// <summary>
        /// Builds a new binding on each call, so every menu item holds its own binding of
        /// AllPlannedItems to the all-items handler.
        /// </summary>
        public static CommandBinding CreateOpenAllPlanedItemsCommandBinding()
        {
            return new CommandBinding(
                   PlansWorkItemCommands.AllPlannedItems,
                   CmdExecuted_AllPlannedItems,
                   CmdCanExecute_PlannedItems);
        }
        /// <summary>
        /// Both commands are always enabled, so the plan check happens only at execution, and an
        /// unusable parameter ends in a silent no-op.
        /// </summary>
        private static void CmdCanExecute_PlannedItems(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Carries the worker's result to the completion callback: the project area handed to the
        /// work item view, the URLs of the planned items, and the formatted window title.
        /// </summary>
        private class ShowWorkItemsWrapper
        {
            public ProjectAreaWorkingCopy ProjectArea { get; set; }
            public List<string> WorkitemUrlList { get; set; }
            public string Title { get; set; }
        }
        private static void CmdExecuted_AllPlannedItems(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is the menu item's CommandParameter, and anything other than a plan
            // wrapper marked as a plan is ignored without feedback.
            PlanWrapper plan = e.Parameter as PlanWrapper;
            if (plan == null || !plan.IsPlan)
            {
                return;
            }
            // The dialog has a null owner and uses the command's resource text as its title, and
            // the runner pairs the PlanWrapper input with a ShowWorkItemsWrapper result.
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, PlansUIResourcesUtil.AllPlannedItems);
            OperationRunner<PlanWrapper, ShowWorkItemsWrapper> runner = new OperationRunner<PlanWrapper, ShowWorkItemsWrapper>(progressViewer);
            runner.Run(WorkerRunAllGetPlannedItems, plan, WorkerCompletedGetPlannedItems);

        }

        public static CommandBinding CreateOpenMyPlanedItemsCommandBinding()
        {
            return new CommandBinding(
                  PlansWorkItemCommands.MYPlannedItems,
                  CmdExecuted_MyPlannedItems,
                  CmdCanExecute_PlannedItems);
        }
        private static void CmdExecuted_MyPlannedItems(object sender, ExecutedRoutedEventArgs e)
        {
            PlanWrapper plan = e.Parameter as PlanWrapper;
            if (plan == null || !plan.IsPlan)
            {
                return;
            }
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, PlansUIResourcesUtil.MyPlannedItems);
            OperationRunner<PlanWrapper, ShowWorkItemsWrapper> runner = new OperationRunner<PlanWrapper, ShowWorkItemsWrapper>(progressViewer);
            // Differs from the all-items path only in its worker, and the completion callback is
            // the same.
            runner.Run(WorkerRunMyGetPlannedItems, plan, WorkerCompletedGetPlannedItems);
        }

        /// <summary>
        /// Resolves the repository from the plan's URL and builds the title from the plan label. It
        /// then asks PlansClient for the plan's planned items and loads the project area by its
        /// UUID.
        /// </summary>
        private static ShowWorkItemsWrapper WorkerRunAllGetPlannedItems(PlanWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork returns the monitor that is used from here on, so the Worked calls,
                // the sub-monitors and Done in the finally block all act on the returned monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResourcesUtil.AllPlannedItems, 60);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(10);
                ShowWorkItemsWrapper wrapper = new ShowWorkItemsWrapper();          
                wrapper.Title = string.Format(PlansUIResourcesUtil.PlannedWorkItemsTitle, argument.Label);
                // Passes null where the my-items worker passes the current contributor's item id.
                wrapper.WorkitemUrlList = PlansClient.DefaultInstance.GetPlannedItems(repository, argument.ItemID, argument.ProjectAreaID, null, new SubProgressMonitor(monitor, 20));
                monitor.Worked(20);
                wrapper.ProjectArea =  ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, argument.ProjectAreaID, new SubProgressMonitor(monitor, 10));
                monitor.Worked(20);
                return wrapper;
            }
            finally
            {
                // Runs on success and on failure alike, so the monitor is always finished.
                monitor.Done();
            }
        }
        /// <summary>
        /// Follows the same steps as the all-items worker, but the title carries the logged-in
        /// contributor's user id and the query passes that contributor's item id.
        /// </summary>
        private static ShowWorkItemsWrapper WorkerRunMyGetPlannedItems(PlanWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, PlansUIResourcesUtil.MyPlannedItems, 60);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(10);
                ShowWorkItemsWrapper wrapper = new ShowWorkItemsWrapper();
         
                // Looked up on every run from the repository's current login; its UserId goes into
                // the title before the plan label.
                Contributor currentContributor  = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                wrapper.Title = string.Format(PlansUIResourcesUtil.MyPlannedWorkItemsTitle, currentContributor.UserId, argument.Label);
                // The contributor is cast to Item to read its ItemId.
                wrapper.WorkitemUrlList = PlansClient.DefaultInstance.GetPlannedItems(repository, argument.ItemID, argument.ProjectAreaID, ((Item)currentContributor).ItemId, new SubProgressMonitor(monitor, 20));
                monitor.Worked(20);
                wrapper.ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, argument.ProjectAreaID, new SubProgressMonitor(monitor, 10));
                monitor.Worked(20);
                return wrapper;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Checks the cancel flag, then the exception, then for an empty result, in that order, so
        /// a cancelled run shows nothing even when an exception is also set.
        /// </summary>
        private static void WorkerCompletedGetPlannedItems(PlanWrapper argument, ShowWorkItemsWrapper result, bool isCanceled, System.Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                // A worker failure is reported under the planned-items title with the fetch error
                // message, and no view is opened.
                if (exception != null)
                {
                    ExceptionHandler.Handle(PlansUIResourcesUtil.PlannedItems,
                                   WorkItemUIResourceUtil.ErrorFetchingWorkItems,
                                   exception);
                    return;
                }
               
                // A null result, a null list and an empty list all lead to the same info dialog
                // instead of an empty view.
                if (result == null || result.WorkitemUrlList == null || result.WorkitemUrlList.Count == 0)
                {
                    MessageDialog.Info(null, PlansUIResourcesUtil.PlannedItems, WorkItemUIResourceUtil.NoWorkItemsToDisplay);
                   
                    return;
                }
             
                WorkItemsUIUtil.ShowWorkItems(result.Title, result.WorkitemUrlList, result.ProjectArea);  
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.Handle(PlansUIResourcesUtil.PlannedItems,
                                   WorkItemUIResourceUtil.ErrorFetchingWorkItems,
                                   ex);
            }
        }
    }
}
