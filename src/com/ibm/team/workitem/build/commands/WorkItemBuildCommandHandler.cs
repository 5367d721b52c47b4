#region Using directives
using System;
using System.Collections.Generic;
using System.Windows.Input;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.events;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;

using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs.processareapicker;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
#endregion

namespace com.ibm.team.workitem.build.commands
{
    /// <summary>
    /// Wrapper class used to pass state for an operation where we fetch work items
    /// </summary>
    internal class ShowWorkItemsWrapper
    {
        /// <summary>
        /// Project area used to scope the work item display, resolved from the build's owning
        /// project area UUID.
        /// </summary>
        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        /// <summary>
        /// Full work item URLs; only the text after the last '/' is used when they are shown.
        /// </summary>
        public List<string> WorkitemUrlList { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// Wrapper class used to associate a work item
    /// </summary>
    internal class AssociateWorkItemWrapper
    {
        /// <summary>
        /// Link type id written into the "type" field of the addLink JSON sent to the work item
        /// service.
        /// </summary>
        public static String LINK_KEY = "com.ibm.team.build.linktype.reportedWorkItems";

        /// <summary>
        /// Build result the work item is linked to; its ItemId, RepositoryURL, BuildDefinitonId and
        /// Label all feed the link.
        /// </summary>
        public BuildResultWrapper wrapper { get; set; }       
        
        public WorkItemSummary WorkItemSummary { get; set; }        

        /// <summary>
        /// Set on the worker thread by AssociateWorkItems and read afterwards by
        /// FinishedAssociateWorkItems.
        /// </summary>
        public OperationReportDTO ResultDTO { get; set; }
    }

    public class WorkItemBuildCommandHandler
    {

        /// <summary>
        /// Create a CommandBinding to use to show the work items included in the build.
        /// </summary>
        /// <returns>A CommandBinding that shows the work items included in the build. </returns>
        public static CommandBinding CreateShowWorkItemsIncludedInBuildCommand()
        {
            // Both show commands share one CanExecute check, so they are enabled for the same
            // builds.
            return new CommandBinding(WorkItemBuildCommands.ShowWorkItemsIncludeInBuild, CmdExecuted_IncludedWorkItems, CanCmdExecuted_ShowWorkItems);
        }

        /// <summary>
        /// Create a CommandBinding to use to show the work items reported against the build.
        /// </summary>
        /// <returns>A CommandBinding that shows the work items reported against the build. </returns>
        public static CommandBinding CreateShowWorkItemsReportedInBuildCommand()
        {
            return new CommandBinding(WorkItemBuildCommands.ShowWorkItemsReportedInBuild, CmdExecuted_ReportedWorkItems, CanCmdExecuted_ShowWorkItems);
        }

        /// <summary>
        /// Indicates whether show work items command is valid.
        /// </summary>
        /// <param name="sender">The source of this event.</param>
        /// <param name="e">The event data.</param>
        private static void CanCmdExecuted_ShowWorkItems(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper build = e.Parameter as BuildResultWrapper;
            // Only completed, non-personal builds qualify; the Run_ methods repeat this check
            // because they are also public entry points.
            e.CanExecute = build != null && !build.PersonalBuild && BuildResultWrapper.IsCompleted(build);
        }

    

        /// <summary>
        /// Executes the show work items command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private static void CmdExecuted_IncludedWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            // The finally marks the event handled even if starting the operation throws, so the
            // routed command does not bubble further.
            try
            {
                BuildResultWrapper build = e.Parameter as BuildResultWrapper;
                Run_ShowIncludedWorkItems(build);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs the operation to fetch the included work items.
        /// </summary>
        /// <param name="wrapper">BuildResultWrapper which holds information about the build we are trying to retrieve work items for</param>
        public static void Run_ShowIncludedWorkItems(BuildResultWrapper wrapper)
        {
            // Public callers can bypass CanExecute, so the same guard is applied here and invalid
            // builds are silently ignored.
            if (wrapper == null || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                return;
            }

            IProgressViewer progressViewer = new ProgressMonitorDialog(null, WorkItemUIResourceUtil.ShowWorkItems);
            OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper> runner = new OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper>(progressViewer);

            // Fetching runs on a worker thread with progress; ShowWorkItems then runs afterwards
            // with the result, cancel flag and exception.
            runner.Run(
                        GetIncludedWorkItems,   // Create RunWithProgress delegate to do this work.
                        wrapper,                // Object to pass to worker thread.
                        ShowWorkItems);         // Create AfterRunCompleted to run after the work is completed.

        }

        /// <summary>
        /// Executes the show work items command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private static void CmdExecuted_ReportedWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BuildResultWrapper build = e.Parameter as BuildResultWrapper;

                Run_ShowReportedWorkItems(build);
            }
            finally
            {
                e.Handled = true;
            }
        }

       /// <summary>
        /// Runs the operation to fetch the reported work items.
        /// </summary>
        /// <param name="wrapper">BuildResultWrapper which holds information about the build we are trying to retrieve work items for</param>
        public static void Run_ShowReportedWorkItems(BuildResultWrapper wrapper)
        {
            if (wrapper == null || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                return;
            }

            IProgressViewer progressViewer = new ProgressMonitorDialog(null, WorkItemUIResourceUtil.ShowWorkItems);
            OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper> runner = new OperationRunner<BuildResultWrapper, ShowWorkItemsWrapper>(progressViewer);

            runner.Run(
                        GetReportedWorkItems,   // Create RunWithProgress delegate to do this work.
                        wrapper,                // Object to pass to worker thread.
                        ShowWorkItems);         // Create AfterRunCompleted to run after the work is completed.

        }


        /// <summary>
        /// Gets the urls of the work items included in the build
        /// </summary>
        /// <param name="argument">The build wrapper that you want the work items included in the build for</param>
        /// <param name="monitor">IProgressMonitor used for cancellation.</param>
        /// <returns>Wrapper holding the work item urls, the title and the project area.</returns>
        private static ShowWorkItemsWrapper GetIncludedWorkItems(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // 60 units in total: 10 after the repository lookup, 40 for the work item query
                // and 10 for the project area lookup.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 60);

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

                // Get the list of work item urls for the work item ids
                monitor.Worked(10);
                ShowWorkItemsWrapper result = new ShowWorkItemsWrapper();
                // The work item query can fail on the worker thread; any exception is reported to
                // ShowWorkItems instead of the UI.
                result.WorkitemUrlList = BuildClient.DefaultInstance.GetWorkItemsIncludedInBuild(repository, argument.ItemId, new SubProgressMonitor(monitor, 40));
                result.Title = string.Format(WorkItemUIResourceUtil.WorkItemsIncludedInBuildMsg, argument.Label);

                // Set the project
                ITeamRepository projectRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                // Same repository URL as above, so this lookup resolves the same repository again.
                result.ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(projectRepo, argument.OwningProjectAreaUUID, new SubProgressMonitor(monitor, 10));
                return result;
            }
            finally
            {
                // Done runs on both success and failure so the progress dialog always finishes.
                monitor.Done();
            }
        }

        /// <summary>
        /// Gets the urls of the work items reported against the build
        /// </summary>
        /// <param name="argument">The build wrapper that you want the work items reported against the build for</param>
        /// <param name="monitor">IProgressMonitor used for cancellation.</param>
        /// <returns>Wrapper holding the work item urls, the title and the project area.</returns>
        private static ShowWorkItemsWrapper GetReportedWorkItems(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // Same 60-unit split as GetIncludedWorkItems: 10 + 40 + 10.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildData, 60);

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

                // Get the list of work item urls for the work item ids
                monitor.Worked(10);
                ShowWorkItemsWrapper result = new ShowWorkItemsWrapper();
                result.WorkitemUrlList = BuildClient.DefaultInstance.GetWorkItemsReportedInBuild(repository, argument.ItemId, new SubProgressMonitor(monitor, 40));
                result.Title = string.Format(WorkItemUIResourceUtil.WorkItemsReportedInBuildMsg, argument.Label);

                // Set the project
                ITeamRepository projectRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                result.ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(projectRepo, argument.OwningProjectAreaUUID, new SubProgressMonitor(monitor, 10));
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Displays the list of work items using the resulting Work Item query dialog's results pane
        /// </summary>
        /// <param name="argument">The build wrapper that you want the work items for</param>
        /// <param name="result">The work item urls to display</param>
        /// <param name="isCanceled">Specifies whether the operation was canceled</param>
        /// <param name="exception">Any exception that may have occurred</param>
        private static void ShowWorkItems(BuildResultWrapper argument, ShowWorkItemsWrapper result, bool isCanceled, Exception exception)
        {
            try
            {
                // A canceled run shows nothing, not even the empty-list message.
                if (isCanceled)
                {
                    return;
                }

                if (exception != null)
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.ShowWorkItems, WorkItemUIResourceUtil.ErrorFetchingWorkItems, exception);
                    return;
                }

                // A failure is reported above, before the null result it leaves. A null URL list
                // falls through to the display call.
                if ((result == null) || ((result.WorkitemUrlList != null) && (result.WorkitemUrlList.Count == 0)))
                {
                    MessageDialog.Info(null, WorkItemUIResourceUtil.ShowWorkItems, WorkItemUIResourceUtil.NoWorkItemsToDisplay);
                    return;
                }

                // Show the work items using the actual work item ids
                WorkItemsUIUtil.ShowWorkItems(result.Title, GetWorkItemIDs(result.WorkitemUrlList), result.ProjectArea);
            }
            catch (Exception e)
            {
                // Catches failures from the display step itself, since this runs after the
                // operation has finished.
                ExceptionHandler.Handle(WorkItemUIResourceUtil.ShowWorkItems, WorkItemUIResourceUtil.ErrorFetchingWorkItems, e);
            }
        }

        /// <summary>
        /// Parses the url and returns the work item ids
        /// </summary>
        /// <param name="urlList">List of work item urls</param>
        /// <returns>List of the work item ids</returns>
        private static List<string> GetWorkItemIDs(List<string> urlList)
        {
            if (urlList != null)
            {
                List<string> workItemIDs = new List<string>(urlList.Count);
                foreach (string url in urlList)
                {
                    // Keeps the text after the last '/'; e.g. ".../workitems/1234" gives "1234". A
                    // URL with no '/' is kept whole, since LastIndexOf gives -1.
                    workItemIDs.Add(url.Substring(url.LastIndexOf('/') + 1));
                }
                return workItemIDs;
            }

            // A null list passes through as null instead of an empty list.
            return null;
        }

        /// <summary>
        /// Create a CommandBinding to use to associate a work item
        /// </summary>
        /// <returns>A CommandBinding that associates a work item</returns>
        public static CommandBinding CreateAssociateWorkItemBuildCommand()
        {
            return new CommandBinding(WorkItemBuildCommands.AssociateWorkItem, CmdExecuted_AssociateWorkItems, CanCmdExecuted_AssociateWorkItems);
        }

        /// <summary>
        /// Indicates whether associate work items command is valid.
        /// </summary>
        /// <param name="sender">The source of this event.</param>
        /// <param name="e">The event data.</param>
        private static void CanCmdExecuted_AssociateWorkItems(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper build = e.Parameter as BuildResultWrapper;
            // Same rule as the show commands: a completed, non-personal build.
            e.CanExecute = build != null && !build.PersonalBuild && BuildResultWrapper.IsCompleted(build);
        }

        /// <summary>
        /// Executes the run associate work items command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private static void CmdExecuted_AssociateWorkItems(object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper build = e.Parameter as BuildResultWrapper;

            // This handler does not set e.Handled.
            Run_AssociateWorkItem(build);            
        }

        /// <summary>
        /// This is a way to create and then associate a work item from a different point of entry (other commands can call this method to run the associate)
        /// </summary>
        /// <param name="wrapper">The build result to associate with</param>
        /// <param name="problemSummary">The summary of the problem</param>
        /// <param name="problemDescription">The description of the problem</param>
        public static void Run_CreateAssociateWorkItem(BuildResultWrapper wrapper, string problemSummary, string problemDescription)
        {
            // Entry point used by the text-event handler, so it applies the build checks itself.
            if (wrapper == null || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                return;
            }

            // show project area picker first to get the project area
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            ProcessAreaPickerDialog pickerDialog = new ProcessAreaPickerDialog(null, repository, false);
            // The project area must be picked before a work item can be created; closing the
            // picker without OK cancels the whole flow.
            WPFUtil.ShowModalDialog(pickerDialog);

            if (!pickerDialog.DialogResult.GetValueOrDefault(false))
            {
                return;
            }

            // Get back the primary project area
            ProjectAreaWorkingCopy projectArea = pickerDialog.SelectedProjectArea;

            // Show the work item selection dialog with new work item option open
            WorkItemSelectionDialog workItemSelectionDialog = new WorkItemSelectionDialog(null, projectArea, false);
            WorkItemSummary workItem = null;
            // send back the created work item if they selected it.
            workItemSelectionDialog.GetNewWorkItem(problemSummary, problemDescription);
            // Only the first result is linked, even if the dialog returns several.
            if (workItemSelectionDialog.DialogResult.GetValueOrDefault(false))
            {
                List<WorkItemSummary> resultList = workItemSelectionDialog.GetResults();
                if ((resultList != null) && (resultList.Count > 0))
                {
                    workItem = resultList[0];
                }
            }

            // Nothing runs if the dialog was dismissed or returned no work item.
            if (workItem != null)
            {
                AssociateWorkItemWrapper associateWorkItemWrapper = new AssociateWorkItemWrapper();
                associateWorkItemWrapper.WorkItemSummary = workItem;
                associateWorkItemWrapper.wrapper = wrapper;

                // Run the operation
                IProgressViewer progressViewer = new ProgressMonitorDialog(null, WorkItemUIResourceUtil.AssociateWorkItemMsg);
                // The same wrapper type is both input and result; AssociateWorkItems fills in
                // ResultDTO and returns it.
                OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper> runner = new OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper>(progressViewer);

                runner.Run(
                     AssociateWorkItems,                // Create RunWithProgress delegate to do this work.
                     associateWorkItemWrapper,          // Object to pass to worker thread.
                     FinishedAssociateWorkItems);       // Create AfterRunCompleted to run after the work is completed.
            }
        }

        /// <summary>
        /// Runs the operation to associate a work item with the build.
        /// </summary>
        /// <param name="wrapper">BuildResultWrapper which holds information about the build we are trying to associate with</param>
        public static void Run_AssociateWorkItem(BuildResultWrapper wrapper)
        {
            // Entry point for both the command and the editor click event, so the build checks are
            // applied here too.
            if (wrapper == null || wrapper.PersonalBuild || !BuildResultWrapper.IsCompleted(wrapper))
            {
                return;
            }

            // Show the work item selection dialog
            WorkItemSummary workItem = null;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            // Unlike the create path, this dialog is scoped to the repository, not a project area.
            WorkItemSelectionDialog workItemSelectionDialog = new WorkItemSelectionDialog(null, repository, false);
            WPFUtil.ShowModalDialog(workItemSelectionDialog);
            // Only the first selected work item is associated.
            if (workItemSelectionDialog.DialogResult.GetValueOrDefault(false))
            {
                List<WorkItemSummary> resultList = workItemSelectionDialog.GetResults();
                if ((resultList != null) && (resultList.Count > 0))
                {
                    workItem = resultList[0];
                }
            }

            if (workItem != null)
            {
                AssociateWorkItemWrapper associateWorkItemWrapper = new AssociateWorkItemWrapper();
                associateWorkItemWrapper.WorkItemSummary = workItem;
                associateWorkItemWrapper.wrapper = wrapper;

                // Run the operation
                IProgressViewer progressViewer = new ProgressMonitorDialog(null, WorkItemUIResourceUtil.AssociateWorkItemMsg);
                OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper> runner = new OperationRunner<AssociateWorkItemWrapper, AssociateWorkItemWrapper>(progressViewer);

                runner.Run(
                     AssociateWorkItems,                // Create RunWithProgress delegate to do this work.
                     associateWorkItemWrapper,          // Object to pass to worker thread.
                     FinishedAssociateWorkItems);       // Create AfterRunCompleted to run after the work is completed.
            }
        }

        /// <summary>
        /// Tries to associate the work item with the build result
        /// </summary>
        /// <param name="argument">The build wrapper and work item to associate</param>
        /// <param name="monitor">IProgressMonitor used for cancellation.</param>
        /// <returns>The argument holding the result of the work item update</returns>
        private static AssociateWorkItemWrapper AssociateWorkItems(AssociateWorkItemWrapper argument, IProgressMonitor monitor)
        {
            BuildResultWrapper build = argument.wrapper;

            // 100 units: 50 for fetching the work item and 50 for posting the link.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUIResourceUtil.AssociateWorkItemMsg, 100);

            // Build result URL is the repository URL, then BUILD_PRESENTATION_URI, then the build
            // ItemId; it becomes the link's "uri".
            string buildResultUrl = build.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + build.ItemId;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(build.RepositoryURL);

            // Add the link.
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IWorkItemRestService workItemService = manager.GetModeledRestServiceInterface<IWorkItemRestService>();            
            ParmsGetWorkItem2 getParms = new ParmsGetWorkItem2() { itemId = argument.WorkItemSummary.ItemId, includeAttributes = false, includeLinks = false, includeHistory = false};

            // The work item is fetched without attributes, links or history because only its
            // StateId is needed for the post below.
            WorkItemDTO workItemResult = workItemService.getWorkItemDTO2(getParms, new SubProgressMonitor(monitor, 50));
            monitor.Worked(50);

            // The post includes the current StateId along with one addLink update for the build.
            ParmsPostWorkItem2 parms = new ParmsPostWorkItem2() { itemId = argument.WorkItemSummary.ItemId, stateId = workItemResult.StateId, updateLinks = new String[] { GetReportedAgaintBuildLinkStructure(build.ItemId, buildResultUrl, build.BuildDefinitonId, build.Label) } };

            argument.ResultDTO = workItemService.postWorkItem2(parms, new SubProgressMonitor(monitor, 50));
            monitor.Worked(50);

            return argument;
        }

        /// <summary>
        /// Create the JSON for the build to work item link
        /// </summary>
        private static string GetReportedAgaintBuildLinkStructure(string buildUUID, string buildResultURI, string definitionID, string resultLabel)
        {
            // Values are concatenated into the JSON without escaping, so a quote or backslash in
            // the label or ids changes the JSON.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append("\"cmd\":");
            sb.Append("\"addLink\"");
            sb.Append(",");
            sb.Append("\"type\":");
            sb.Append("\"" + AssociateWorkItemWrapper.LINK_KEY + "\"");
            sb.Append(",");
            sb.Append("\"end\":\"source\"");
            sb.Append(",");
            sb.Append("\"itemId\":");
            sb.Append("\""+ buildUUID +"\"");
            sb.Append(",");
            sb.Append("\"uri\":");
            sb.Append("\""+ buildResultURI + "\"");
            sb.Append(",");
            sb.Append("\"comment\":");
            // The link comment is the definition id and the result label separated by a space,
            // e.g. "nightly 20 5" for id "nightly" and label "20 5".
            sb.Append("\"" + definitionID + " " + resultLabel + "\"");
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Sets the results of the work item association.
        /// </summary>
        /// <param name="argument">The work item we tried to associate; its build is used to fire an event to let the editor know to refresh.</param>
        /// <param name="result">The result of the work item association.</param>
        /// <param name="isCanceled">Specifies whether the operation was canceled</param>
        /// <param name="exception">Any exception that may have occurred</param>
        private static void FinishedAssociateWorkItems(AssociateWorkItemWrapper argument, AssociateWorkItemWrapper result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                if (exception != null)
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, exception);
                    return;
                }

                // A non-zero Severity in the report counts as a failure even when no exception was
                // thrown.
                if ((result.ResultDTO != null) && (result.ResultDTO.Severity != 0))
                {
                    ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, exception);
                    return;
                }                

                // Let the editor know to refresh its work item association count
                BuildsEventMediator.DefaultInstance.RaiseAssociatedWorkItemEvent(argument, new BuildResultEditorClickEventArgs(argument.wrapper));
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(WorkItemUIResourceUtil.AssociateWorkItemMsg, WorkItemUIResourceUtil.ErrorAssociateWorkItem, e);
            }
        }
    }
}
