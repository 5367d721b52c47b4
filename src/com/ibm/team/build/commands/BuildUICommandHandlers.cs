/*
 * Connects the WPF routed commands that BuildUICommands defines for the build tree, build result
 * lists and download lists to their handlers, and runs the server calls those commands need. Each
 * public or internal Create*CommandBinding method returns a CommandBinding that pairs one command
 * with an Executed handler and a CanExecute handler. The handlers read e.Parameter, which is a
 * TreeView whose selected BuildTreeViewItem is the target, a build wrapper, an object array, or a
 * list item. Work against the server goes through OperationRunner: a worker gets an argument and
 * an IProgressMonitor, looks up the ITeamRepository by URL and calls BuildClient. A completion
 * callback then receives the argument, the result, a cancel flag and any exception, and reports
 * errors, updates tree items, opens editors or raises BuildsEventMediator events. Several
 * CanExecute handlers also read the shared BuildResultsListView.UnderProcessing flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.feeds;
using com.ibm.team.build.menucontributions;
using com.ibm.team.build.rest;
using com.ibm.team.build.ui;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.build.util;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using System.Windows.Threading;

namespace com.ibm.team.build.commands
{
    /// <summary>
    /// Sealed class made only of static members, so no instance state is kept; the one shared flag
    /// it reads lives in BuildResultsListView, and the worker and completion methods get all their
    /// data through the OperationRunner argument.
    /// </summary>
    public sealed class BuildUICommandHandlers
    {
        /// <summary>
        /// Binding for ShowBuildQueue; CanExecute turns it off while the results list is busy, and
        /// Executed shows the queue for the tree selection.
        /// </summary>
        public static CommandBinding CreateShowBuildQueueCommandBinding()
        {
            return new CommandBinding (BuildUICommands.ShowBuildQueue, CmdExecuted_BuildQueue, CmdCanExecute_BuildQueue);
        }

        /// <summary>
        /// Disabled whenever BuildResultsListView.UnderProcessing is true; the build activity,
        /// build results, engine results and tagged search commands use the same test, so all of
        /// them turn off together while that list is busy.
        /// </summary>
        private static void CmdCanExecute_BuildQueue(object sender, CanExecuteRoutedEventArgs e)
        {
            // if underprocessing, do not allow to execue
            e.CanExecute = !BuildResultsListView.UnderProcessing;

        }

        /// <summary>
        /// Expects e.Parameter to be the TreeView itself, not the selected item, so the command
        /// source has to pass the tree as its CommandParameter.
        /// </summary>
        private static void CmdExecuted_BuildQueue(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            // Any other parameter type, or a selection that is not a BuildTreeViewItem, does
            // nothing, but the event is still marked handled below.
            if (treeView is TreeView)
            {
                TreeView tv = (TreeView)treeView;
                BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                if (selectedItem != null)
                {
                    // The selected tree item is passed to BuildUtil.ShowBuildQueue as it is; the
                    // handler does not check its type or handle.
                    BuildUtil.ShowBuildQueue(selectedItem);
                }
            }

            // Marking the routed event handled stops WPF from routing this command on to other
            // bindings further up the element tree.
            e.Handled = true;
        }

        public static CommandBinding CreateOpenBuildResultCommandBinding()
        {
            // Same CanExecute handler as the open-in-browser binding, so both commands are enabled
            // under the same rule: the parameter must be an object array.
            return new CommandBinding( BuildUICommands.OpenBuildResult, CmdExecuted_OpenBuildResult, CmdCanExecute_OpenBuildResult);
        }

        // Can execute command to open build result editor
        private static void CmdCanExecute_OpenBuildResult(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the array type is checked, so an empty array or one holding other objects also
            // enables the command; the Executed handler then skips those entries.
            e.CanExecute = e.Parameter is object[];
        }

        // Cmd to open build result editor
        private static void CmdExecuted_OpenBuildResult(object sender, ExecutedRoutedEventArgs e)
        {
            //selected TreeItem
            object[] parameters = e.Parameter as object[];
            // A null or non-array parameter makes the handler do nothing, and unlike most handlers
            // here it leaves e.Handled unset.
            if (parameters != null)
            {
                // Opens one editor per selected entry, in array order; entries that are not
                // BuildResultWrapper become null and OpenBuildResult ignores them.
                foreach (object item in parameters)
                {
                    OpenBuildResult(item as BuildResultWrapper);
                }
            }
        }

        // Cmd to open build result editor in web browser
        public static CommandBinding CreateOpenBuildResultInBrowserCommandBinding()
        {
            // Binding for opening results in the web UI; the enable rule is shared with the
            // in-editor open command.
            return new CommandBinding( BuildUICommands.OpenBuildResultInBrowser, CmdExecuted_OpenBuildResultInBrowser, CmdCanExecute_OpenBuildResult);
        }

        // Cmd to open build result in browser to see details of a build
        private static void CmdExecuted_OpenBuildResultInBrowser(object sender, ExecutedRoutedEventArgs e)
        {
            //selected TreeItem
            object[] parameters = e.Parameter as object[];
            if (parameters != null)
            {
                foreach (object item in parameters)
                {
                    BuildResultWrapper brWrapper = item as BuildResultWrapper;
                    // Non-wrapper entries are skipped so that the remaining selected results still
                    // open.
                    if (brWrapper == null)
                    {
                        continue;
                    }
                    // Plain string concatenation: repository URL, then BUILD_PRESENTATION_URI,
                    // then the item id, with no separator added. GetCopyStrings builds the same
                    // URL with a "{0}{1}{2}" format, so the copied link and the opened page match.
                    string url = brWrapper.RepositoryURL + BuildUIConstants.BUILD_PRESENTATION_URI + brWrapper.ItemId;
                    // Called once per result, so selecting three results opens three pages.
                    BuildUtil.OpenBuildResultWebUI(url);
                }
            }
        }

        // Open BuildResult Wrapper
        public static void OpenBuildResult (BuildResultWrapper br){
            // Opens the result in an editor tab, reusing an existing one when the editor manager
            // already has a controller for this item id; a null wrapper is ignored.
            if    (br != null) {
                // Find a editor for the build result
                bool found;
                // The lookup is keyed by the result's ItemId and uses the build-result controller
                // factory; the out flag tells whether an editor already exists, and in both cases
                // the returned controller is used below.
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(null, br.ItemId, out found, BuildResultEditViewControllerFactory.DefaultInstance);

                // A found controller only brings its editor forward, so opening the same result
                // twice shows one tab instead of a second copy.
                if (found)
                {
                    //some editor is found
                    // Show the editors
                    controller.ShowEditor();
                }
                else
                {
                    // Create editor
                    // Create tabbed editor
                    // Get correct image URI
                    Uri imageURI = null;
                    // Personal builds get their own tab icon; every other result uses the general
                    // builds icon.
                    if (br.PersonalBuild)
                    {
                        imageURI = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_RESULT_PERSONAL);
                    }
                    else
                    {
                        imageURI = BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON);
                    }
                    // The tab title is the result label, and the wrapper is handed to the new
                    // tabbed editor as its input.
                    controller.CreateTabbedEditor(br.Label, imageURI, br);
                }
            }
        }

        //Method to create request new build command
        public static CommandBinding CreateRequestBuildCommandBinding()
        {
            // Binding for requesting a build; it is enabled only when the parameter is a build
            // definition wrapper.
            return new CommandBinding( BuildUICommands.RequestBuild, CmdExecuted_RequestBuilds, CmdCanExecute_RequestBuilds);
        }

        // Can execute command to request new build
        private static void CmdCanExecute_RequestBuilds(object sender, CanExecuteRoutedEventArgs e)
        {
            //need to check for build definition wrapper
            e.CanExecute = e.Parameter is BuildDefinitionWrapper;
        }

        // Request new build
        private static void CmdExecuted_RequestBuilds(object sender, ExecutedRoutedEventArgs e)
        {
            // The finally block marks the event handled even when the dialog or the runner setup
            // throws.
            try
            {
                //selected TreeItem
                BuildDefinitionWrapper wrapper = e.Parameter as BuildDefinitionWrapper;
                if (wrapper != null)
                {
                    // The request dialog comes from RequestBuildProvider with no owner window and
                    // the selected definition.
                    RequestBuild requestBuildWindow = RequestBuildProvider.BuildProvider.GetRequestBuild(null, wrapper);
                    // Blocks until the user closes the dialog; the choices are read from the
                    // window afterwards.
                    requestBuildWindow.ShowModalDialog();
                    // DialogResult is a nullable bool, so only an explicit true continues; null
                    // (closed) and false (cancelled) end the command with nothing sent.
                    if (requestBuildWindow.DialogResult != null && requestBuildWindow.DialogResult == true)
                    {
                        // The status bar viewer is bound to the dispatcher of the thread running
                        // this handler.
                        IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, 
                            BuildUIResourceUtil.RequestBuildTitle);
                        OperationRunner<BuildReqDataWrapper, BuildRequestCheckingResultDTO> requestOp = new OperationRunner<BuildReqDataWrapper, BuildRequestCheckingResultDTO>(statusViewer);
                        // Copies the dialog's choices into the argument object: personal flag, new
                        // or changed properties and removed properties. The object carries them
                        // through both background steps.
                        BuildReqDataWrapper buildWrapper = new BuildReqDataWrapper(wrapper)
                        {
                            PersonalBuild = requestBuildWindow.IsPersonalBuild(),
                            NewModifiedProperties = requestBuildWindow.GetNewModifiedProperties(),
                            RemovedProperties = requestBuildWindow.GetRemovedProperties()
                        };
                        
                        // First of two background steps: CheckBuildRequest asks the server whether
                        // the request can be served, and its callback PostNewRequest starts a
                        // second runner that posts the request only if CanRequestBuild allows it.
                        requestOp.Run(CheckBuildRequest, buildWrapper, PostNewRequest);
                    }
                }
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Worker for the pre-check. It returns the server's checking DTO for the definition's
        /// ItemId, or null when no repository is found for the URL.
        /// </summary>
        private static BuildRequestCheckingResultDTO CheckBuildRequest(BuildReqDataWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // The monitor is set up for 100 units; 50 are reported after the repository
                // lookup, and Done in the finally closes it on every path, including a thrown
                // exception.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.RequestBuildTitle, 100);
                //get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepoURL);
                monitor.Worked(50);

                if (repository != null)
                {
                    // Returning from inside the try still runs the finally, so the monitor is
                    // closed before the result reaches PostNewRequest.
                    return BuildClient.DefaultInstance.BuildRequestCheck(repository, argument.Wrapper.ItemId);
                }

                // Reached only when the repository lookup returned null.
                ProgressMonitorUtil.CheckCancel(monitor);
            }
            finally
            {
                monitor.Done();
            }

            // A null result is not a refusal: CanRequestBuild treats null as allowed, so the flow
            // goes on to NewBuildRun, which finds no repository again and posts nothing.
            return null;
        }

        /// <summary>
        /// Completion of the pre-check. Only the response and the definition id are read; when
        /// CanRequestBuild approves, a second runner with its own status bar viewer posts the
        /// build.
        /// </summary>
        private static void PostNewRequest(BuildReqDataWrapper argument, BuildRequestCheckingResultDTO response, bool iscanceled, Exception exception)
        {
            // DefintionID, not the wrapper ItemId, is passed along, because the error and warning
            // texts are formatted with it.
            if (CanRequestBuild(response, argument.DefintionID))
            {
                IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, 
                    BuildUIResourceUtil.RequestBuildTitle);

                OperationRunner<BuildReqDataWrapper, object> buildOp = new OperationRunner<BuildReqDataWrapper, object>(statusViewer);
                buildOp.Run(NewBuildRun, argument, NewBuildCompleted);
            }
        }

        /// <summary>
        /// Maps the check result to a go or no-go. Null or empty means go. "ERROR" shows an error
        /// and stops. "WARNING" asks the user. Any other value means go. The switch compares
        /// strings exactly, so "error" in lower case falls through to true.
        /// </summary>
        private static bool CanRequestBuild(BuildRequestCheckingResultDTO response, string defintionID)
        {
            if (response == null || string.IsNullOrEmpty(response.CheckingResult))
            {
                return true;
            }

            // Only the two exact values below change the outcome; every other CheckingResult
            // string counts as allowed.
            switch (response.CheckingResult)
            {
                // The error dialog is shown and false is returned, so the build request is not
                // posted.
                case "ERROR":
                    HandleCheckingError(response, defintionID);
                    return false;
                // For a warning, the user's Yes or No decides whether the request is posted.
                case "WARNING":
                    return HandleCheckingWarning(response, defintionID);
            }

            return true;
        }

        /// <summary>
        /// Builds and shows the error text for a refused request. Only the first error code is
        /// looked at. The two known codes get a text formatted with the definition id, and any
        /// other code, or no codes at all, keeps the generic ErrorRequestingBuild text.
        /// </summary>
        private static void HandleCheckingError(BuildRequestCheckingResultDTO response, string defintionID)
        {            
            string detailsmsg = BuildUIResourceUtil.ErrorRequestingBuild;
            // A null or empty ErrorCodes array leaves the generic message in place.
            if (response.ErrorCodes != null && response.ErrorCodes.Length > 0)
            {
                // Later codes in the array are ignored; with ["X", "NO_SUPPORT_ENGINES"] the
                // generic text is shown because "X" matches no case.
                string errorCode = response.ErrorCodes[0];
                switch (errorCode)
                {
                    case "NO_SUPPORT_ENGINES":
                        detailsmsg = string.Format(BuildUIResourceUtil.NO_SUPPORTING_ENGINES, defintionID);
                        break;
                    case "NO_ENGINES_SUPPORT_REQUESTS":
                        detailsmsg = string.Format(BuildUIResourceUtil.NO_ENGINES_SUPPORT_REQUESTS, defintionID);
                        break;
                }
            }

            MessageDetails messageDetails = new MessageDetails(detailsmsg);
            // The null first argument shows the dialog with no owner window.
            MessageDialog.Error(null, BuildUIResourceUtil.RequestBuildTitle, messageDetails);
        }

        /// <summary>
        /// Builds one line per known warning code, each formatted with the definition id, and asks
        /// the user whether to go on. Unknown codes add nothing. For ["BUILD_ALREADY_IN_PROGRESS",
        /// "OTHER"] the prompt has one line. With no known codes the prompt text is empty but the
        /// question is still asked.
        /// </summary>
        private static bool HandleCheckingWarning(BuildRequestCheckingResultDTO response, string defintionID)
        {
            // append warning response to message
            StringBuilder warningStrings = new StringBuilder();
            // A null ErrorCodes array skips the loop, which gives an empty prompt.
            if (response.ErrorCodes != null)
            {
                for (int i = 0; i < response.ErrorCodes.Length; i++)
                {
                    string errorCode = response.ErrorCodes[i];
                    switch (errorCode)
                    {
                        case "ENGINES_NOT_PROCESSING":
                            warningStrings.AppendLine(string.Format(BuildUIResourceUtil.ENGINES_NOT_PROCESSING, defintionID));
                            break;
                        case "BUILD_ALREADY_IN_PROGRESS":
                            warningStrings.AppendLine(string.Format(BuildUIResourceUtil.BUILD_ALREADY_IN_PROGRESS, defintionID));
                            break;
                        case "REQUEST_ALREADY_IN_QUEUE":
                            warningStrings.AppendLine(string.Format(BuildUIResourceUtil.REQUEST_ALREADY_IN_QUEUE, defintionID));
                            break;
                    }
                }
            }

            // ask user whether continue or not
            MessageBoxResult msgResult = MessageDialog.YesNo(null, BuildUIResourceUtil.RequestBuildTitle, warningStrings.ToString(), MessageBoxResult.No);

            // The dialog defaults to No, so only an explicit Yes posts the request; No or closing
            // the dialog stops it.
            return msgResult == MessageBoxResult.Yes; // ask user what to do
        }

        // worker method - call server api
        private static object NewBuildRun(BuildReqDataWrapper argument, IProgressMonitor monitor)
        {
            // 100 units are set up and 50 are reported after the repository lookup; the lookup
            // itself sits outside the try below.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.RequestBuildTitle, 100);
            // get ITeamRepository
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepoURL);
            monitor.Worked(50);

            try
            {
                // request a new build
                if (repository != null)
                {
                    // Posts the request by definition id string together with the personal flag
                    // and the property changes from the dialog; a null repository skips the post
                    // without raising an error.
                    BuildClient.DefaultInstance.PostBuildRequest (repository, argument.DefintionID, 
                        argument.PersonalBuild, argument.NewModifiedProperties, argument.RemovedProperties);
                }
                // Checked after the post, so the request is already on the server by the time this
                // runs.
                ProgressMonitorUtil.CheckCancel(monitor);

                // The worker thread pauses for 10,000 ms (ten seconds) after posting;
                // NewBuildCompleted, which opens the definition's results, runs only after this
                // delay.
                System.Threading.Thread.Sleep(10000);
            }
            finally
            {
                monitor.Done();
            }


            // The runner's result type is object and the completion ignores it, so null is enough.
            return null;
        }

        // worker method execution completed - call the event manager
        private static void NewBuildCompleted(BuildReqDataWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (isCanceled) //do nothing
            {
                return;
            }
            if (exception != null)
            {                
                ExceptionHandler.Handle(BuildUIResourceUtil.RequestBuildTitle, BuildUIResourceUtil.ErrorRequestingBuild, exception);
                return;
            }

            // show the build results of the definition
            BuildUtil.ShowBuildResults(argument.Wrapper);

        }

        public static CommandBinding CreateShowBuildActivityCommandBinding()
        {
            // Binding for ShowBuildActivity, disabled while the results list is busy.
            return new CommandBinding( BuildUICommands.ShowBuildActivity, CmdExecuted_BuildActivity, CmdCanExecute_BuildActivity);
        }

        private static void CmdCanExecute_BuildActivity(object sender, CanExecuteRoutedEventArgs e)
        {
            // if underprocessing, do not allow to execue
            e.CanExecute = !BuildResultsListView.UnderProcessing;

        }

        /// <summary>
        /// Same TreeView-parameter pattern as the build queue handler, but it calls
        /// BuildUtil.ShowBuildActivity for the selection.
        /// </summary>
        private static void CmdExecuted_BuildActivity(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            if (treeView is TreeView)
            {
                TreeView tv = (TreeView)treeView;
                BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                if (selectedItem != null)
                {
                    BuildUtil.ShowBuildActivity (selectedItem);
                }
            }

            e.Handled = true;
        }

        //Refresh Build Definitions/Results Commands
        public static CommandBinding CreateRefreshBuildDefinitionCommandBinding()
        {
            // Six refresh bindings below share one CanExecute and one Executed handler; the
            // handler picks what to refresh from the selected item's type, not from which command
            // fired.
            return new CommandBinding( BuildUICommands.RefreshBuildDefinition, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildDefinitionChildFolderCommandBinding()
        {
            return new CommandBinding( BuildUICommands.RefreshBuildDefinitionChildFolder, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildEngineCommandBinding()
        {
            return new CommandBinding( BuildUICommands.RefreshBuildEngine, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsFolderCommandBinding()
        {
            return new CommandBinding( BuildUICommands.RefreshBuildsFolder, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsDefFolderCommandBinding()
        {
            return new CommandBinding( BuildUICommands.RefreshBuildDefinitionFolder, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        public static CommandBinding CreateRefreshBuildsEngFolderCommandBinding()
        {
            return new CommandBinding( BuildUICommands.RefreshBuildEngineFolder, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        private static void CmdCanExecute_Refresh(object sender, CanExecuteRoutedEventArgs e)
        {
            // Refresh is always enabled; a bad parameter is handled by doing nothing in the
            // Executed handler.
            e.CanExecute = true;
        }

        /// <summary>
        /// Dispatches refresh on the selected tree item: definitions and engines reload from the
        /// server through their own runners, and every other item type goes through
        /// BuildUtil.RefreshBuildTreeItem.
        /// </summary>
        private static void CmdExecuted_Refresh(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            if (treeView is TreeView) 
            {
                TreeView tv = (TreeView)treeView;
                BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                if (selectedItem != null)
                {
                    switch (selectedItem.Type)
                    {
                        case BuildTreeItemType.BUILD_DEFINITION:
                            // The handle is cast with 'as', so a definition item whose handle is
                            // another type passes null, and RefreshBuildDefinition returns at
                            // once.
                            RefreshBuildDefinition(selectedItem.Handle as BuildDefinitionWrapper, tv, selectedItem);
                            break;
                        case BuildTreeItemType.BUILD_ENGINE:
                            // The tree view is passed as the DependencyObject whose dispatcher the
                            // status bar viewer uses.
                            RefreshBuildEngine(selectedItem.Handle as BuildEngineWrapper, tv, selectedItem);
                            break;
                        default:
                            // refresh build folder
                            BuildUtil.RefreshBuildTreeItem(selectedItem, BuildUIPackage.GetDataProvider(selectedItem), tv.Dispatcher);
                            break;
                    }
                }
            }

            // Set even when nothing was refreshed, so the command never routes further.
            e.Handled = true;
        }

        // Method to refresh build results in a Engine folder
        private static void RefreshBuildEngine(BuildEngineWrapper wrapper, DependencyObject dependencyObject, BuildTreeViewItem item)
        {
            // A null wrapper, such as a handle that was not an engine wrapper, ends the refresh
            // with no message.
            if(wrapper == null)
            {
                return; //something wrong.
            }
            
            // The viewer is bound to the tree, so progress shows in the status bar of the tree's
            // window.
            IProgressViewer statusViewer = new VsStatusbarProgressViewer(dependencyObject, BuildUIResources.FetchingBuildData);

            OperationRunner<BuildEngineTreeItemWrapper, List<BuildEngineWrapper>> fetchEngineOp = new OperationRunner<BuildEngineTreeItemWrapper, List<BuildEngineWrapper>>(statusViewer);
            // The engine wrapper and its tree item are packed into one argument so the completion
            // callback knows which item to update.
            fetchEngineOp.Run(WorkerRunEngineRefresh, 
                              new BuildEngineTreeItemWrapper(wrapper, item), 
                              WorkerCompletedRefreshBuildEngine);
        }

        //worker method - call server api
        private static List<BuildEngineWrapper> WorkerRunEngineRefresh(BuildEngineTreeItemWrapper argument, IProgressMonitor monitor)
        {
            // 110 units are set up and 50 are reported after the lookup; the engine fetch itself
            // reports nothing to this monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 110);
            try
            {
                // get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);

                // Fetch build engine
                if (repository != null)
                {
                    // Fetches every engine of the wrapper's owning project area, not only this
                    // one; the completion callback picks the matching engine from that list.
                    return BuildClient.DefaultInstance.GetEngines(repository, argument.Wrapper.OwningProjectArea);
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // No repository means a null result, which the completion callback treats as
                // nothing to update.
                return null;
            }
            finally
            {
                // Done runs in finally, so the monitor closes whether the fetch returns, returns
                // null or throws.
                ProgressMonitorUtil.Done(monitor);
            }

        }

        //worker method for build engine
        private static void WorkerCompletedRefreshBuildEngine(BuildEngineTreeItemWrapper argument, List<BuildEngineWrapper> result, bool isCanceled, Exception exception)
        {
            // called when fetching complete
            try
            {
                // Completion of an engine refresh: cancel does nothing, a failure is reported, and
                // otherwise the tree item's name and icon are rewritten from the freshly fetched
                // engine.
                if (isCanceled) //do nothing
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildData, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                BuildEngineWrapper newEngWrapper = null;

                // refresh build engine the fetched results
                if (result != null)
                {
                    // Linear search by ItemId; the first engine whose id equals the refreshed one
                    // wins, and if none matches the item keeps its old name and icon.
                    foreach (BuildEngineWrapper wrapper in result)
                    {
                        if (wrapper.ItemId.Equals(argument.Wrapper.ItemId))
                        {
                            newEngWrapper = wrapper;
                            break; //break from foreach loop
                        }
                    }
                    
                    // update item
                    if (newEngWrapper != null && argument.Item != null)
                    {                        
                        // The display name is rebuilt from the engine Id and its current status by
                        // BuildUtil.GetEngineDisplayString.
                        argument.Item.Name = BuildUtil.GetEngineDisplayString(newEngWrapper.Id, newEngWrapper.EngineStatus);
                        // WARNING status selects the warning engine icon; every other status gets
                        // the normal engine icon.
                        argument.Item.Icon = newEngWrapper.EngineStatus == BuildEngineStatusType.WARNING ? BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_WARN_ICON) : BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors thrown while updating the item are caught here and reported under the
                // build results title.
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, ex);
            }
        }

        //Method to refresh build definition results
        internal static void RefreshBuildDefinition(BuildDefinitionWrapper wrapper, DependencyObject dependencyObject, TreeItem item)
        {
            // Overload for callers holding a UI element; it forwards that element's Dispatcher.
            RefreshBuildDefinition(wrapper, dependencyObject.Dispatcher, item);
        }

        //Method to refresh build definition results
        internal static void RefreshBuildDefinition(BuildDefinitionWrapper wrapper, Dispatcher dispatcher, TreeItem item)
        {
            // Null wrapper ends the refresh with no message.
            if (wrapper == null)
            {
                return; //something wrong.
            }

            IProgressViewer statusViewer;
            // With no dispatcher there is no UI thread to report to, so a HiddenProgressViewer is
            // used and no status bar progress is shown.
            if (dispatcher == null)
            {
                statusViewer = new HiddenProgressViewer();
            }
            else
            {
                statusViewer = new VsStatusbarProgressViewer(dispatcher, BuildUIResources.FetchingBuildResults);
            }

            OperationRunner<BuildDefinitionTreeItemWrapper, BuildDefinitionStatusWrapper> fetchBuildDefOp = new OperationRunner<BuildDefinitionTreeItemWrapper, BuildDefinitionStatusWrapper>(statusViewer);
            // The definition wrapper and its tree item travel together so
            // WorkerCompletedRefreshBuildDef can rewrite that item.
            fetchBuildDefOp.Run(WorkerRunDefinitionRefresh, 
                                new BuildDefinitionTreeItemWrapper(wrapper, item), 
                                WorkerCompletedRefreshBuildDef);
        }

        //worker method - call server api
        private static BuildDefinitionStatusWrapper WorkerRunDefinitionRefresh(BuildDefinitionTreeItemWrapper argument, IProgressMonitor monitor)
        {
            // 110 units are set up: 50 after the lookup, and 50 handed to the SubProgressMonitor
            // for the status record fetch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);
            try
            {
                // get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);

                // Fetch build results
                if (repository != null)
                {
                    // Fetches the definition's status record by ItemId; the record supplies the
                    // last status and name used for the item.
                    return BuildClient.DefaultInstance.GetBuildDefinitionStatusRecordsInReducedProfile(repository, argument.Wrapper.ItemId, new SubProgressMonitor(monitor, 50));
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // No repository means null, and the completion callback then leaves the item
                // unchanged.
                return null;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }

        }

        //worker method for build results
        private static void WorkerCompletedRefreshBuildDef(BuildDefinitionTreeItemWrapper argument, BuildDefinitionStatusWrapper result, bool isCanceled, Exception exception)
        {
            // called when fetching complete
            try
            {
                // Completion of a definition refresh: cancel does nothing, a failure is reported,
                // and a non-null result clears and relabels the tree item.
                if (isCanceled) //do nothing
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                // refresh build defintion in UI
                if (result != null && argument.Item != null)
                {
                    // clear all build results, will be lazy loaded when expand the build definition
                    argument.Item.Clear();
                    // update item
                    argument.Item.Icon = BuildUtil.GetDefinitionIcon(result.LastStatus);
                    // The name is replaced as well, so a definition renamed on the server shows
                    // its new name after refresh.
                    argument.Item.Name = result.Name;
                }
            }
            catch (Exception ex)
            {
                // Errors from updating the item are caught and reported, so nothing escapes the
                // completion callback.
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, ex);
            }
        }

        public static CommandBinding CreateShowBuildResultsForEngineCommandBinding()
        {
            // Shares CmdExecuted_Results with the ShowBuildResults binding; only the CanExecute
            // handler is separate, and it applies the same busy-list test.
            return new CommandBinding( BuildUICommands.ShowBuildResultsForEngine, CmdExecuted_Results, CmdCanExecute_BuildResultsForEngine);
        }

        private static void CmdCanExecute_BuildResultsForEngine(object sender, CanExecuteRoutedEventArgs e)
        {
            // if underprocessing, do not allow to execue
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        public static CommandBinding CreateShowBuildResultsCommandBinding()
        {
            // Binding for ShowBuildResults, disabled while the results list is busy.
            return new CommandBinding( BuildUICommands.ShowBuildResults, CmdExecuted_Results, CmdCanExecute_Results);
        }

        private static void CmdCanExecute_Results(object sender, CanExecuteRoutedEventArgs e)
        {
            // if underprocessing, do not allow to execue
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Accepts two parameter shapes: a definition wrapper passed directly, or a TreeView whose
        /// selected BuildTreeViewItem is shown; anything else does nothing.
        /// </summary>
        private static void CmdExecuted_Results(object sender, ExecutedRoutedEventArgs e)
        {
            // A definition wrapper is checked first, so a wrapper parameter never reaches the
            // tree-view branch.
            if (e.Parameter is BuildDefinitionWrapper)
            {
                // opening from Build Definition editor
                BuildUtil.ShowBuildResults(e.Parameter as BuildDefinitionWrapper);
            }
            else
            {
                Object treeView = e.Parameter;
                if (treeView is TreeView)
                {
                    TreeView tv = (TreeView)treeView;
                    BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                    if (selectedItem != null)
                    {
                        //invoke a vs window
                        BuildUtil.ShowBuildResults (selectedItem);
                    }
                }
            }

            // Handled in every branch, including when the parameter matched neither shape.
            e.Handled = true;
        }

        private static void CmdCanExecute_BuildDetails(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; the Executed handler acts only on a definition wrapper.
            e.CanExecute = true;
        }

        /// <summary>
        /// Opens the newest result of a definition; a non-wrapper parameter is ignored but still
        /// marked handled.
        /// </summary>
        private static void CmdExecuted_BuildDetails(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {
                // opening new build results, get latest results and show
                ShowLatestBuildResult(e.Parameter as BuildDefinitionWrapper, null);
            }

            e.Handled = true;
        }
                       

        //Search TaggedBuildDetails Commands
        public static CommandBinding CreateSearchTaggedBuildDetailsCommandBinding()
        {
            // Binding for searching tagged builds, disabled while the results list is busy.
            return new CommandBinding(BuildUICommands.SearchForTaggedBuilds, CmdExecuted_SearchTaggedBuild, CmdCanExecute_SearchTaggedBuild);
        }

        private static void CmdCanExecute_SearchTaggedBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            // if underprocessing, do not allow to execue
            e.CanExecute = !BuildResultsListView.UnderProcessing;
        }

        /// <summary>
        /// Asks for a tag and then lists the definition's results that carry that tag; only a
        /// definition wrapper parameter starts the dialog.
        /// </summary>
        private static void CmdExecuted_SearchTaggedBuild(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {
                // ask for a tag and show the build results with it
                SelectBuildTag buildTagWindow = new SelectBuildTag(null, "");
                buildTagWindow.ShowModalDialog();

                // Requires an explicit true DialogResult and a non-null tag; an empty string still
                // passes this check, unlike the tagging command, which rejects empty tags.
                if (buildTagWindow.DialogResult != null && buildTagWindow.DialogResult == true && buildTagWindow.GetTag() != null)
                {
                    BuildUtil.ShowBuildResultsWithTag(e.Parameter as BuildDefinitionWrapper, buildTagWindow.GetTag());
                }

            }

            e.Handled = true;
        }

        //Open Latest Details Commands
        public static CommandBinding CreateOpenLatestBuildDetailsCommandBinding()
        {
            // Binding for OpenLatestBuildDetails, which uses the always-enabled BuildDetails
            // handlers.
            return new CommandBinding(BuildUICommands.OpenLatestBuildDetails, CmdExecuted_BuildDetails, CmdCanExecute_BuildDetails);
        }

        /// <summary>
        /// Method to get the latest build result and display in the editor
        /// </summary>
        /// <param name="wrapper"></param>
        /// <param name="dependencyObject"></param>
        public static void ShowLatestBuildResult(BuildDefinitionWrapper wrapper, DependencyObject dependencyObject)
        {
            if (wrapper == null)
            {
                // A null wrapper returns before any runner starts, so no dialog is shown.
                return; //something wrong.
            }

            Dispatcher dispatcher;
            if (dependencyObject != null)
            {
                dispatcher = dependencyObject.Dispatcher;
            }
            else
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            IProgressViewer statusViewer = new VsStatusbarProgressViewer(dispatcher, BuildUIResources.FetchingBuildResults);


            OperationRunner<BuildDefinitionWrapper, List<BuildResultWrapper>> fetchBuildResultOp = new OperationRunner<BuildDefinitionWrapper, List<BuildResultWrapper>>(statusViewer);
            // The definition wrapper itself is the runner argument; no tree item is involved.
            fetchBuildResultOp.Run(WorkerRunGetLatetBuildResult, wrapper, WorkerCompletedetLatetBuildResult);
        }

        //worker method - call server api
        private static List<BuildResultWrapper> WorkerRunGetLatetBuildResult(BuildDefinitionWrapper argument, IProgressMonitor monitor)
        {
            // 110 units are set up and 50 are reported after the lookup.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);
            // get ITeamRepository
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
            monitor.Worked(50);

            // Fetch build results
            if (repository != null)
            {
                // Returns the definition's results list; the completion callback scans it for the
                // latest start time.
                return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repository, argument.ItemId, true);
            }

            ProgressMonitorUtil.CheckCancel(monitor);
            monitor.Done();

            // Null reaches the completion callback, which then shows the no-builds message.
            return null;
        }

        //worker method for build results
        private static void WorkerCompletedetLatetBuildResult(BuildDefinitionWrapper argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
        {
            BuildResultWrapper latestWrapper =null;
            try
            {
                if (isCanceled) //do nothing
                {
                    return;
                }
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                // find the latest build result 
                if (result != null)
                {
                    // Starting at -1 lets any start time of 0 or more be picked.
                    long latestTime = -1;

                    foreach (BuildResultWrapper wrapper in result)
                    {
                        // Keeps the strictly largest start time below long.MaxValue; ties keep the
                        // earlier entry. Example: start times [100, MaxValue, 250, 250] give the
                        // first 250, and the MaxValue entry is skipped.
                        if (wrapper.StartTime > latestTime && wrapper.StartTime < long.MaxValue)
                        {
                            latestWrapper = wrapper;
                            latestTime = wrapper.StartTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, ex);
            }
            finally
            {
                // A result is opened only when it has an ItemId, since OpenBuildResult keys the
                // editor lookup on it.
                if (latestWrapper != null && latestWrapper.ItemId != null)
                {
                    // create editors
                    OpenBuildResult(latestWrapper);
                }
                else
                {
                    // Shown for an empty or null list, for a list whose start times are all
                    // long.MaxValue, and after cancel or error.
                    MessageDialog.Info(null, BuildUIResources.NoBuildsFound, BuildUIResources.NoBuildsFoundForDefiniton);
                }
            }
        }

        //Open and Copy BuildResult 
        public static CommandBinding CreateCopyBuildResultCommandBinding()
        {
            // Binding for CopyBuildResult, enabled only for a single BuildResultWrapper parameter.
            return new CommandBinding(BuildUICommands.CopyBuildResult, CmdExecuted_CopyBuildResult, CmdCanExecute_CopyBuildResult);
        }

        //Can execute command to copy build result details to clip
        private static void CmdCanExecute_CopyBuildResult(object sender, CanExecuteRoutedEventArgs e)
        {
            //need to check for build result wrapper
            e.CanExecute = e.Parameter as BuildResultWrapper != null;
        }

        //Cmd to copy build result details to clip - RTC specific format
        private static void CmdExecuted_CopyBuildResult(object sender, ExecutedRoutedEventArgs e)
        {
            // GetCopyStrings puts the text on the clipboard itself; the out values are not used
            // again here.
            try
            {
                BuildResultWrapper resultWrapper = e.Parameter as BuildResultWrapper;
                if (resultWrapper != null)
                {
                    string bldResultString;
                    Uri bldResultURL;
                    GetCopyStrings(resultWrapper, out bldResultString, out bldResultURL);
                }
            }
            catch (Exception ex)
            {
                // Failures, such as a repository URL that does not form a valid Uri, are shown
                // with the exception message instead of propagating.
                MessageDetails messageDetails = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
            }

        }
        
        // Copy Build result URL
        public static CommandBinding CreateCopyBuildResultUrlCommandBinding()
        {
            // Binding for CopyBuildResultUrl; same enable rule as CopyBuildResult.
            return new CommandBinding(BuildUICommands.CopyBuildResultUrl, CmdExecuted_CopyBuildResultUrl, CmdCanExecute_CopyBuildResultUrl);
        }

        private static void CmdCanExecute_CopyBuildResultUrl(object sender, CanExecuteRoutedEventArgs e)
        {
            //need to check for build result wrapper
            e.CanExecute = e.Parameter as BuildResultWrapper != null;        
        }

        /// <summary>
        /// Copies the result's web link, using the URL string as the plain text and the
        /// label-to-URL dictionary as the link form.
        /// </summary>
        private static void CmdExecuted_CopyBuildResultUrl(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {                
                BuildResultWrapper resultWrapper = e.Parameter as BuildResultWrapper;
                if (resultWrapper != null)
                {
                    string bldResultString;
                    Uri bldResultURL;   
                    // GetCopyStrings already copies the label text once before returning; the call
                    // on the next line then copies again with the URL as the text.
                    Dictionary<String, Uri> copyText = GetCopyStrings(resultWrapper, out bldResultString, out bldResultURL);
                    // bldResultURL is set whenever resultWrapper is non-null, so ToString is not
                    // reached with a null value here.
                    ClipboardUtils.CopyToClipboard(bldResultURL.ToString(), copyText);  //copy actual link, when paste display plain text
                }
            }
            catch (Exception ex)
            {
                MessageDetails messageDetails = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, messageDetails);
            }
        }

        //Subscribe to Feed
        public static CommandBinding CreateSubscribeToBuildFeedCommandBinding()
        {
            // Binding for subscribing to a definition's build feed; it is always enabled.
            return new CommandBinding(BuildUICommands.SubscribeToBuildFeed, CmdExecuted_SubscribeToFeed, CmdCanExecute_SubscribeToFeed);
        }

        /// <summary>
        /// Only a definition wrapper parameter adds a feed; the wrapper's Id and the wrapper itself
        /// are passed to BuildFeedConfigurer.
        /// </summary>
        private static void CmdExecuted_SubscribeToFeed(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            if (e.Parameter is BuildDefinitionWrapper)
            {                
                BuildDefinitionWrapper bdWrapper = e.Parameter as BuildDefinitionWrapper;

                //add feed
                BuildFeedConfigurer.DefaultInstance.AddBuildDefinitionFeed (bdWrapper.Id, bdWrapper);
            }
           
            e.Handled = true;
        }

        private static void CmdCanExecute_SubscribeToFeed(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; a non-wrapper parameter makes the Executed handler do nothing.
            e.CanExecute = true;
        }

        // Copy item
        public static CommandBinding CreateCopyDownloadItemCommandBinding()
        {
            // Binds CopyListItem for DownloadItem lists; CreateCopyItemCommandBinding binds the
            // same command for URLItem lists, and which handler runs depends on which element's
            // CommandBindings holds the binding.
            return new CommandBinding(BuildUICommands.CopyListItem, CmdExecutedCopyDownloadItem, CmdCanExecuteCopyDownloadItem);
        }

        // Copy an item in the list to clipboard
        private static void CmdExecutedCopyDownloadItem(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;
                // The text is the item name and description joined by one space; for Name "a.zip"
                // and Description "log" it is "a.zip log".
                String copyText = item.Name + " " + item.Description;

                // Copy to clip board
                ClipboardUtils.CopyToClipboardAsText(copyText);
            }
            catch (Exception ex)
            {
                // Errors are only written to the trace, with no dialog shown.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecuteCopyDownloadItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Copy URL item
        public static CommandBinding CreateCopyDownloadItemURLCommandBinding()
        {
            return new CommandBinding(BuildUICommands.CopyListItemURL, CmdExecutedCopyDownloadItemUrl, CmdCanExecuteCopyDownloadItemUrl);
        }

        // Copy URL
        private static void CmdExecutedCopyDownloadItemUrl(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;
                // Copies only when the item is a DownloadItem and its UrlItem URL is non-empty;
                // otherwise nothing happens.
                if (item != null && item.UrlItem.URL.Length>0)
                {
                    // Copy to clip board
                    ClipboardUtils.CopyToClipboardAsText(item.UrlItem.URL);
                }
            }
            catch (Exception ex)
            {
                // Errors, including a null UrlItem or URL, go only to the trace.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecuteCopyDownloadItemUrl(object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Open item
        public static CommandBinding CreateOpenDownloadItemCommandBinding()
        {
            // Binding for OpenListItem on download lists; it is always enabled.
            return new CommandBinding(BuildUICommands.OpenListItem, CmdExecutedOpenDownloadItem, CmdCanExecuteOpenDownloadItem);
        }

        // Open an URL in the default browser
        private static void CmdExecutedOpenDownloadItem(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
               DownloadItem item = e.Parameter as DownloadItem;
               // The guard needs a DownloadItem whose UrlItem URL has at least one character.
               if (item != null && item.UrlItem.URL.Length > 0)
               {
                   // Open URI
                   BuildUtil.OpenURI(item.URL);
               }
            }
            catch (Exception ex)
            {
                // Failures opening the URI are traced only.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecuteOpenDownloadItem(object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Open an item with external browser
        public static CommandBinding CreateOpenDownloadItemInExternalCommandBinding()
        {
            // Binding for opening a download item with the external browser; it is always enabled.
            return new CommandBinding(BuildUICommands.OpenWithExternalListItem, CmdExecuted_OpenWithExternal, CmdCanExecute_OpenWithExternal);
        }

        // Open URL with external browser
        private static void CmdExecuted_OpenWithExternal(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DownloadItem item = e.Parameter as DownloadItem;
                // Same guard as the open command: a DownloadItem with a non-empty UrlItem URL.
                if (item != null && item.UrlItem.URL.Length > 0)
                {
                    // Open URI With brower
                    BuildUtil.OpenURIWithExternalBrowser(item.URL);
                }
            }
            catch (Exception ex)
            {
                // Failures are traced only.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecute_OpenWithExternal(object sneder, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Copy item
        internal static CommandBinding CreateCopyItemCommandBinding()
        {
            // Same routed command as CreateCopyDownloadItemCommandBinding, with a handler for
            // URLItem parameters.
            return new CommandBinding(BuildUICommands.CopyListItem, CmdExecuted_CopyURLItem, CmdCanExecute_CopyURLItem);
        }

        // Copy an item in the list to clipboard
        private static void CmdExecuted_CopyURLItem(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                URLItem item = e.Parameter as URLItem;
                // Only the item's Name is copied, with no description.
                String copyText = item.Name;

                // Copy to clip board
                ClipboardUtils.CopyToClipboardAsText(copyText);
            }
            catch (Exception ex)
            {
                // Errors go only to the trace.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecute_CopyURLItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Copy URL item
        internal static CommandBinding CreateCopyItemURLCommandBinding()
        {
            // Binds CopyListItemURL for URLItem lists, the same command as the DownloadItem URL
            // binding.
            return new CommandBinding(BuildUICommands.CopyListItemURL, CmdExecuted_CopyURLItemLink, CmdCanExecute_CopyURLItemLink);
        }

        // Copy URL
        private static void CmdExecuted_CopyURLItemLink(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                URLItem item = e.Parameter as URLItem;
                // Copies only a non-empty URL from a URLItem.
                if (item != null && item.URL.Length > 0)
                {
                    // Copy to clip board
                    ClipboardUtils.CopyToClipboardAsText(item.URL);
                }
            }
            catch (Exception ex)
            {
                // Errors go only to the trace.
                RTCTrace.Exception(ex);
            }
        }

        private static void CmdCanExecute_CopyURLItemLink(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //Open Build Definition and Open Build Engine
        public static CommandBinding CreateOpenBuildDefitionCommandBinding()
        {
            // Binding for opening the selected definition's page in the web UI; it is always
            // enabled.
            return new CommandBinding (BuildUICommands.OpenBuildDefinition, CmdExecuted_OpenBuildDefinition, CmdCanExecute_OpenBuildDefinition);
        }

        /// <summary>
        /// Builds the web UI link for the selected build definition and opens it; the parameter has
        /// to be the TreeView.
        /// </summary>
        private static void CmdExecuted_OpenBuildDefinition(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Object treeView = e.Parameter;
                if (treeView is TreeView)
                {
                    TreeView tv = (TreeView)treeView;
                    BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                    // The selection must be a BuildTreeViewItem whose handle is a definition
                    // wrapper; folders and engines are skipped.
                    if (selectedItem != null && selectedItem.Handle as BuildDefinitionWrapper != null)
                    {
                        BuildDefinitionWrapper wrapper = selectedItem.Handle as BuildDefinitionWrapper;
                        // The format arguments are, in order, the repository URL, the project area
                        // name read from its DTO, and the definition ItemId.
                        String url = String.Format(BuildUIConstants.BUILD_DEFITION_WEB_URI, 
                            wrapper.RepositoryURL, ((ProcessAreaDTO)BuildUtil.GetProjectArea(selectedItem).DTO).Name, wrapper.ItemId);

                        // The same opener used for build result pages is reused for the definition
                        // page.
                        BuildUtil.OpenBuildResultWebUI(url);
                    }
                }


            }
            catch (Exception)
            {
                
            }            
        }

        private static void CmdCanExecute_OpenBuildDefinition(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateOpenBuildEngineCommandBinding()
        {
            // Binding for opening the selected engine in the web UI; it is always enabled.
            return new CommandBinding(BuildUICommands.OpenBuildEngine, CmdExecuted_OpenBuildEngine, CmdCanExecute_OpenBuildEngine);
        }

        /// <summary>
        /// Same steps as opening a definition, but for an engine handle and BUILD_ENGINE_WEB_URI.
        /// </summary>
        private static void CmdExecuted_OpenBuildEngine(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Object treeView = e.Parameter;
                if (treeView is TreeView)
                {
                    TreeView tv = (TreeView)treeView;
                    BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
                    if (selectedItem != null && selectedItem.Handle as BuildEngineWrapper != null)
                    {
                        BuildEngineWrapper wrapper = selectedItem.Handle as BuildEngineWrapper;
                        // Arguments in order: repository URL, project area name from the cast
                        // ProcessAreaDTO, and engine ItemId; an exception here, such as a failed
                        // cast, lands in the catch below with nothing shown.
                        String url = String.Format(BuildUIConstants.BUILD_ENGINE_WEB_URI,
                            wrapper.RepositoryURL, ((ProcessAreaDTO)BuildUtil.GetProjectArea(selectedItem).DTO).Name, wrapper.ItemId);

                        BuildUtil.OpenBuildResultWebUI(url);
                    }
                }


            }
            catch (Exception)
            {
                
            }
        }

        private static void CmdCanExecute_OpenBuildEngine(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //Method to abandon a in progress build result
        public static CommandBinding CreateAbandonBuildCommandBinding()
        {
            // Binding for abandoning a build; it is enabled only for an in-progress result.
            return new CommandBinding(BuildUICommands.AbandonBuild, CmdExecuted_AbandonBuild, CmdCanExecute_AbandonBuildBuild);
        }

        // Can execute command to abandon the build result
        private static void CmdCanExecute_AbandonBuildBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            // BuildResultWrapper.InProgress decides the state; a null or non-wrapper parameter
            // disables the command.
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            e.CanExecute = buildResult != null && BuildResultWrapper.InProgress(buildResult);
        }

        // Do abandon build result
        private static void CmdExecuted_AbandonBuild(object sender, ExecutedRoutedEventArgs e)
        {
            // Confirm
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // The state is checked again at execution time, so a result that stopped being in
            // progress after the menu was enabled is not abandoned.
            if (buildResult != null && BuildResultWrapper.InProgress(buildResult))
            {
                // The two message parts are separated by a blank line; the format also puts a
                // space before the line breaks and after them.
                string promptMsg = string.Format("{0} \n\n {1}", BuildUIResourceUtil.AbandonBuildMsg1,
                                                  BuildUIResourceUtil.AbandonBuildMsg2);
                // Defaults to No, so only an explicit Yes abandons the build.
                MessageBoxResult result = MessageDialog.YesNo(null, BuildUIResourceUtil.ConfirmActionTitle, promptMsg, MessageBoxResult.No);
                
                if (result == MessageBoxResult.Yes)
                {
                    // Do abandon in the background
                    IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.AbandonBuildMsg);
                    OperationRunner<BuildResultWrapper, object> buildOp = new OperationRunner<BuildResultWrapper, object>(statusViewer);
                    // The result wrapper is the runner argument and is passed on to the update
                    // event after success.
                    buildOp.Run(WorkerRunAbandonBuild, buildResult, WorkerCompletedAbandonBuild);
                }
            }

        }

        // worker method - call server api
        private static Object WorkerRunAbandonBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // 100 units are set up and 50 are reported after the lookup; Done in finally
                // closes the monitor on every path.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.AbandonBuildMsg, 100);
                // get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                // The repository is passed to AbandonBuild without a null check, unlike the
                // refresh workers.
                monitor.Worked(50);
                // abandon the build
                BuildClient.DefaultInstance.AbandonBuild(repository, argument.ItemId);

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        // worker method execution completed - call the event manager
        private static void WorkerCompletedAbandonBuild(BuildResultWrapper argument, object result, bool isCanceled, Exception exception)
        {
            // Cancel does nothing; an error goes to ExceptionHandler under the abandon title;
            // success raises a result update event with false as the second argument, the same
            // value cancel and tag use, while delete passes true.
            if (isCanceled) //do nothing
            {
                return;
            }
            if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.AbandonBuild, BuildUIResourceUtil.ErrorAbandonBuild, exception);
                return;
            }
            // raise event manager that a build result has been abandoned
            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null, new BuildResultUpdateEventArgument(argument, false));
        }

        //Method to cancel a pending build result
        public static CommandBinding CreateCancelBuildCommandBinding()
        {
            // Binding for cancelling a build; it is enabled only for a pending result.
            return new CommandBinding(BuildUICommands.CancelBuild, CmdExecuted_CancelBuild, CmdCanExecute_CancelBuild);
        }

        // Can execute command to cancel the build result
        private static void CmdCanExecute_CancelBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // BuildResultWrapper.IsPending decides; null or non-wrapper parameters disable the
            // command.
            e.CanExecute = buildResult != null && BuildResultWrapper.IsPending(buildResult);
        }

        // Do cancel build result
        private static void CmdExecuted_CancelBuild(object sender, ExecutedRoutedEventArgs e)
        {
            // Confirm
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // Pending is checked again before asking, so a build that has started since the menu
            // opened is not cancelled.
            if (buildResult != null && BuildResultWrapper.IsPending(buildResult))
            {
                // Defaults to No; only Yes starts the background cancel.
                MessageBoxResult result = MessageDialog.YesNo(null, BuildUIResourceUtil.ConfirmActionTitle, BuildUIResourceUtil.CancelBuildConfirm, MessageBoxResult.No);

                if (result == MessageBoxResult.Yes)
                {
                    // Do cancel in the background
                    IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.CancelBuildMsg);
                    OperationRunner<BuildResultWrapper, object> buildOp = new OperationRunner<BuildResultWrapper, object>(statusViewer);
                    buildOp.Run(WorkerRunCancelBuild, buildResult, WorkerCompletedCancelBuild);
                }
            }
        }

        // worker method - call server api
        private static Object WorkerRunCancelBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // 100 units are set up, 50 are reported after the lookup, and Done in finally
                // closes the monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.CancelBuildMsg, 100);
                // get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                // cancel the build
                BuildClient.DefaultInstance.CancelBuild(repository, argument.ItemId);

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        // worker method execution completed - call the event manager
        private static void WorkerCompletedCancelBuild(BuildResultWrapper argument, object result, bool isCanceled, Exception exception)
        {
            // Cancel does nothing, an error is reported under the cancel menu title, and success
            // raises the same kind of result update event as abandon.
            if (isCanceled) //do nothing
            {
                return;
            }
            if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.CancelBuild_Menu, BuildUIResourceUtil.ErrorCancelBuild, exception);
                return;
            }
            // raise event manager that a build result has been cancelled
            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null, new BuildResultUpdateEventArgument(argument, false));
        }

        /// <summary>
        /// Method to delete build result
        /// </summary>
        public static CommandBinding CreateDeleteBuildResultCommandBinding()
        {
            // Binding for deleting a build result; it is enabled only for a finished result.
            return new CommandBinding(BuildUICommands.DeleteBuildResult, CmdExecuted_DeleteBuild, CmdCanExecute_DeleteBuild);
        }

        // Can execute command to delete the build result
        private static void CmdCanExecute_DeleteBuild(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the parameter is a result that is neither pending nor in progress;
            // the 'is' test comes first, so the casts after it cannot fail.
            e.CanExecute = e.Parameter is BuildResultWrapper && !BuildResultWrapper.IsPending((BuildResultWrapper)e.Parameter) && !BuildResultWrapper.InProgress((BuildResultWrapper)e.Parameter);
        }

        // Do delete build result
        private static void CmdExecuted_DeleteBuild(object sender, ExecutedRoutedEventArgs e)
        {
            // The finally block marks the command handled even if the dialog or runner setup
            // throws.
            try
            {
                // Confirm
                BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
                // The same state test as CanExecute is repeated at execution time before the
                // confirmation.
                if (buildResult != null && !BuildResultWrapper.IsPending((BuildResultWrapper)e.Parameter) && !BuildResultWrapper.InProgress((BuildResultWrapper)e.Parameter))
                {
                    MessageBoxResult result = MessageDialog.YesNo(null, BuildUIResourceUtil.ConfirmActionTitle, BuildUIResourceUtil.ConfirmDeleteBuildResult, MessageBoxResult.No);                
                    // Only Yes deletes; the dialog's default is No.
                    if (result == MessageBoxResult.Yes)
                    {
                        // Do the delete in the background
                        IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.DeletingBuildResultMsg);
                        OperationRunner<BuildResultWrapper, object> buildOp = new OperationRunner<BuildResultWrapper, object>(statusViewer);

                        buildOp.Run(WorkerRunDeleteBuild, buildResult, WorkerCompletedDeleteBuild);
                    }

                }
            }
            finally
            {
                e.Handled = true;
            }
        }

        // worker method - call server api
        private static Object WorkerRunDeleteBuild(BuildResultWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // 100 units are set up and 50 are reported after the lookup; Done closes the
                // monitor in every case.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.DeletingBuildResultMsg, 100);
                // get ITeamRepository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                // delete the build
                BuildClient.DefaultInstance.DeleteBuildResult(repository, argument.ItemId);

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        // worker method execution completed - call the event manager
        private static void WorkerCompletedDeleteBuild(BuildResultWrapper argument, object result, bool isCanceled, Exception exception)
        {
            // Cancel does nothing and an error is reported; on success the update event gets true
            // as its second argument, the only handler in this class that passes true.
            if (isCanceled) //do nothing
            {
                return;
            }
            if (exception != null)
            {                
                ExceptionHandler.Handle(BuildUIResourceUtil.DeleteBuildResultTitle, BuildUIResourceUtil.ErrorDeletingBuildResult, exception);
                return;
            }
            // raise event manager that a build result has been deleted
            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null, new BuildResultUpdateEventArgument(argument, true));
        }

        /// <summary>
        /// Method to Tag Build Result
        /// </summary>
        public static CommandBinding CreateTagBuildResultCommandBinding()
        {
            // Binding for tagging a build result.
            return new CommandBinding(BuildUICommands.TagBuildResult, CmdExecuted_TagBuildResult, CmdCanExecute_TagBuildResult);
        }

        // Can execute command to tag/untag the build result
        private static void CmdCanExecute_TagBuildResult(object sender, CanExecuteRoutedEventArgs e)
        {
            BuildResultWrapper buildResult = e.Parameter as BuildResultWrapper;
            // Tagging is allowed only for completed results that are not personal builds.
            e.CanExecute = buildResult != null && BuildResultWrapper.IsCompleted(buildResult) && !buildResult.PersonalBuild;
        }

        // Do tag/untag build result
        private static void CmdExecuted_TagBuildResult(object sender, ExecutedRoutedEventArgs e)
        {
            BuildResultWrapper parameterWrapper = e.Parameter as BuildResultWrapper;

            // The current tags are kept so that an unchanged entry can skip the server call.
            String oldTag = parameterWrapper.Tags;

            // Get user input for new tag
            SelectBuildTag buildTagWindow = new SelectBuildTag(null, parameterWrapper.Tags);
            buildTagWindow.ShowModalDialog();
            // Anything other than an explicit true, or an empty or null tag, ends the command, so
            // this command cannot set an empty tag.
            if (buildTagWindow.DialogResult != true || string.IsNullOrEmpty(buildTagWindow.GetTag()))
            {
                return;
            }

            // Re-entering the same text sends nothing; when oldTag is null the comparison is
            // skipped and the tag is sent.
            if (oldTag != null && buildTagWindow.GetTag()!=null && oldTag.Equals(buildTagWindow.GetTag()))
            {
                return; //no change required
            }

            // Do the tagging in the background
            IProgressViewer statusViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, BuildUIResourceUtil.TagBuildResultMsg);
            // The runner's bool result tells the completion callback whether the server found
            // exactly one matching result.
            OperationRunner<TaggingBuildDataWrapper, bool> buildOp = new OperationRunner<TaggingBuildDataWrapper, bool>(statusViewer);

            // The new tag and the current wrapper travel together; the worker replaces Wrapper
            // with a refreshed copy.
            TaggingBuildDataWrapper taggingWrapper = new TaggingBuildDataWrapper() { Tag = buildTagWindow.GetTag(), Wrapper = parameterWrapper };
            buildOp.Run(WorkerRunTagBuildResult, taggingWrapper, WorkerCompletedTagBuildResult);
            
        }

        /// <summary>
        /// Runner argument for tagging; the worker writes a freshly fetched result into Wrapper,
        /// and the completion callback raises the update event with that refreshed wrapper.
        /// </summary>
        internal class TaggingBuildDataWrapper
        {
            public BuildResultWrapper Wrapper { set; get; }

            public String Tag { set; get; }
        }

        // worker method - call server api
        private static bool WorkerRunTagBuildResult(TaggingBuildDataWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // 100 units are set up and 50 are reported after the lookup; Done in finally
                // closes the monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.TaggingBuild, 100);
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
                monitor.Worked(50);

                //fetch an update content of Build Result
                List<BuildResultWrapper> resultWrappers = BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(repository, argument.Wrapper.BuildDefinitonItemId, new String[] { argument.Wrapper.ItemId });
                // Proceeds only when the server returns exactly one result for that ItemId; zero
                // or several results give false and send no tag.
                if (resultWrappers != null && resultWrappers.Count == 1)
                {
                    //update build result wrapper
                    argument.Wrapper = resultWrappers[0];

                    // tag the build result on the server
                    String tag = argument.Tag;
                    // The tag is applied by the refreshed wrapper's ItemId, which is the same id
                    // that was requested.
                    BuildClient.DefaultInstance.TagBuildResult (repository, argument.Wrapper.ItemId, tag);

                    // True tells the completion callback to raise the update event with the
                    // refreshed wrapper.
                    return true;
                }

                return false;
            }
            finally
            {
                monitor.Done();
            }
        }

        // worker method execution completed - call the event manager
        private static void WorkerCompletedTagBuildResult(TaggingBuildDataWrapper argument, bool result, bool isCanceled, Exception exception)
        {
            // Cancel does nothing and a thrown error goes to ExceptionHandler; a false result has
            // no exception, so it gets its own error dialog below.
            if (isCanceled) //do nothing
            {
                return;
            }
            if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResourceUtil.TagBuildResultMsg, BuildUIResourceUtil.ErrorTaggingBuildResult, exception);
                return;
            }
            // False means the result could not be fetched as exactly one item, so the tag was not
            // sent.
            if (!result)
            {
                MessageDetails errorDetails = new MessageDetails(BuildUIResourceUtil.ErrorTaggingBuildResult);
                MessageDialog.Error(BuildUIResourceUtil.TagBuildResultMsg, errorDetails);
                return;
            }
            // raise event manager that a build result has been tagged
            BuildsEventMediator.DefaultInstance.RaiseResultUpdateEvent(null, new BuildResultUpdateEventArgument(argument.Wrapper, false));

        }

        #region  - Move Build Artifacts

        /// <summary>
        /// Method to add a command binding for a "MoveBuildDefinition".
        /// </summary>
        /// <see cref="BuildUICommands"/>
        public static CommandBinding CreateMoveBuildDefinitionCommandBinding()
        {
            // MoveBuildDefinition and MoveBuildFolder share one CanExecute and one Executed
            // handler; the selected item's type decides what is moved.
            return new CommandBinding(BuildUICommands.MoveBuildDefinition, CmdExecute_MoveBuildDefinitionOrFolder, CmdCanExecute_MoveBuildDefinitionOrFolder);
        }


        /// <summary>
        /// Method to add a command binding for a "MoveBuildFolder".
        /// </summary>
        /// <see cref="BuildUICommands"/>
        public static CommandBinding CreateMoveBuildFolderCommandBinding()
        {
            // Folder variant of the move binding, with the same handlers as the definition
            // variant.
            return new CommandBinding(BuildUICommands.MoveBuildFolder, CmdExecute_MoveBuildDefinitionOrFolder, CmdCanExecute_MoveBuildDefinitionOrFolder);
        }

        private static void CmdCanExecute_MoveBuildDefinitionOrFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; item types that cannot be moved are filtered out in the Executed
            // handler.
            e.CanExecute = true;
        }

        /// <summary>
        /// Lets the user pick a destination folder for the selected definition or folder, then runs
        /// the move. The parameter has to be the TreeView, and other item types are ignored.
        /// </summary>
        private static void CmdExecute_MoveBuildDefinitionOrFolder(object sender, ExecutedRoutedEventArgs e)
        {
            Object treeView = e.Parameter;
            // 'as' gives null for any other parameter, which ends the command.
            TreeView tv = treeView as TreeView;
            if (tv == null)
            {
                return; //should not come here
            }
            BuildTreeViewItem selectedItem = tv.SelectedItem as BuildTreeViewItem;
            if (selectedItem != null)
            {
                //Get the Selected Item
                String projectAreaItemId;
                String repoURL;
                // The project area and repository URL come from the moved item's own wrapper; they
                // tell the folder picker which tree to show.
                switch (selectedItem.Type)
                {
                    case BuildTreeItemType.BUILD_DEFINITION:
                        {
                            BuildDefinitionWrapper buildDef = selectedItem.Handle as BuildDefinitionWrapper;
                            if (buildDef == null)
                            {
                                // A definition item whose handle is not a definition wrapper ends
                                // the command with no message.
                                return;
                            }
                            projectAreaItemId = buildDef.OwningProjectArea;
                            repoURL = buildDef.RepositoryURL;
                            break;
                        }
                    case BuildTreeItemType.BUILD_FOLDER:
                        {
                            BuildFolderWrapper buildFolder = selectedItem.Handle as BuildFolderWrapper;
                            if (buildFolder == null)
                            {
                                // The same early exit for a folder item without a folder wrapper.
                                return;
                            }
                            projectAreaItemId = buildFolder.OwningProjectArea;
                            repoURL = buildFolder.RepositoryURL;
                            break;
                        }
                    default:
                        // Engines, roots and other types cannot be moved through this command.
                        return; // should not come here
                }

                //display the folder selection window
                BuildFolderSelectionControl buildFolderSelect = new BuildFolderSelectionControl(repoURL, projectAreaItemId, selectedItem);
                buildFolderSelect.ShowModalDialog();
                // Null and false DialogResult both mean the picker was closed without confirming,
                // so nothing moves.
                if (buildFolderSelect.DialogResult == null)
                {
                    return; //Dialog cancelled
                }
                if (buildFolderSelect.DialogResult == false)
                {
                    return; //Dialog cancelled
                }
                
                //Do the Move operation - selected Item is the destination
                if (buildFolderSelect.SelectedFolderItem != null)
                {
                    // The picked folder item is the destination and the selected item is what
                    // moves.
                    MoveBuildDefinitionOrFolder (repoURL, buildFolderSelect.SelectedFolderItem, selectedItem);
                }
            }
        }

        // Method to call the client APIs to do the move with a Progress viewer        
        private static void MoveBuildDefinitionOrFolder(String repoUrl, BuildTreeViewItem buildTreeViewItemTarget, BuildTreeViewItem buildTreeViewItemToMove)
        {
            // Runs the move under a blocking progress dialog that lets the user cancel, instead of
            // the status bar viewer used elsewhere.
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, BuildUIResources.MoveBuildArtifact);
            OperationRunner<object, object> moveOp = new OperationRunner<object, object>(progressMonitor)
            {
                IsBlocking = true,
                CanCancel = true
            };
            
            // The worker is a lambda that captures the URL and both tree items, so the runner
            // argument is null and unused.
            moveOp.Run((inparms, monitor) =>
            {
                try
                {
                    // 100 units are set up: 10 are reported after the lookup, 20 go to the
                    // ancestor lookup when the target is not the root folder, and 90 go to the
                    // move call.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.MoveBuildArtifactProgress, 100);

                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                    monitor.Worked(10);

                    //Get the move destination and Ancestors
                    BuildFolderWrapper buildFolderTarget = buildTreeViewItemTarget.Handle as BuildFolderWrapper;
                    BuildFolderPathWrapper pathwrapper = null;
                    // For the definitions root folder no ancestors are fetched, so pathwrapper
                    // stays null and the event carries null.
                    switch (buildTreeViewItemTarget.Type)
                    {
                        case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                            // Do nothing
                            break;
                        default:
                            // The target folder's ancestor path is fetched so listeners of the
                            // move event can rebuild the tree down to the destination.
                            pathwrapper = BuildClient.DefaultInstance.GetAncestors(repository, buildFolderTarget, new SubProgressMonitor(monitor, 20)); //To Construct newly refershed Build Tree View Items, we need the ajective build folder path.
                            break;
                    }

                    // Picks the client call from the moved item's type and whether the target is
                    // the root: moving to the root uses the Uncategorized call, and any other
                    // target uses the folder-to-folder call.
                    switch (buildTreeViewItemToMove.Type)
                    {
                        case BuildTreeItemType.BUILD_FOLDER:
                            BuildFolderWrapper buildFolderToMove = buildTreeViewItemToMove.Handle as BuildFolderWrapper;
                            if (buildTreeViewItemTarget.Type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
                            {
                                // A folder dropped on the root becomes uncategorized; the target
                                // folder wrapper is not passed.
                                BuildClient.DefaultInstance.MoveBuildFolderToUncategorized(repository, buildFolderToMove, new SubProgressMonitor(monitor, 90));
                            }
                            else
                            {
                                BuildClient.DefaultInstance.MoveBuildFolder(repository, buildFolderToMove, buildFolderTarget, new SubProgressMonitor(monitor, 90));
                            }                            
                            break;
                        case BuildTreeItemType.BUILD_DEFINITION:
                            BuildDefinitionWrapper buildDefToMove = buildTreeViewItemToMove.Handle as BuildDefinitionWrapper;
                            if (buildTreeViewItemTarget.Type == BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER)
                            {
                                // A definition dropped on the root becomes uncategorized the same
                                // way.
                                BuildClient.DefaultInstance.MoveBuildDefinitionToUncategorized(repository, buildDefToMove, new SubProgressMonitor(monitor, 90));
                            }
                            else
                            {
                                BuildClient.DefaultInstance.MoveBuildDefinition(repository, buildDefToMove, buildFolderTarget, new SubProgressMonitor(monitor, 90));
                            }      
                            break;
                        // Other item types make no server call, but the event below is still
                        // raised.
                        default:
                            break;
                    }
                   
                    //Raise the event
                    lock (buildTreeViewItemToMove)   //synchronize 
                    {
                        // The event carries the ancestor path (null for the root), the target's
                        // type and the moved item; it is raised from the worker, under a lock on
                        // the moved tree item.
                        BuildsEventMediator.DefaultInstance.RaiseMoveBuildDefinitionEvent(null, new BuildArtifactTreeItemMoveArgs(pathwrapper, buildTreeViewItemTarget.Type, buildTreeViewItemToMove));
                    }
                    return null;
                }
                finally
                {
                   monitor.Done();
                }
            }, null, (inparms, outparms, isCancelled, exp) =>
            {
                // Completion callback: cancel does nothing, and an error is reported with the
                // moved item's name in the message; success needs nothing more, since the worker
                // already raised the event.
                if (isCancelled)
                {
                    return;
                }
                if (exp != null)
                {
                    ExceptionHandler.HandleException(BuildUIResources.MoveBuildArtifact, string.Format(BuildUIResources.ErrorMovingBuildArtifact, buildTreeViewItemToMove.Name), exp);
                    return;
                }
            });
        }

        
        #endregion

        #region  Build Providers - private methods

        //Get copy string in clip board        
        //get a pretty formatted string and URL
        private static Dictionary<String, Uri> GetCopyStrings(BuildResultWrapper wrapper, out String bldResultString, out Uri bldResultURL)
        {
            // Holds one entry that maps the display text to the result's web URL, and this
            // dictionary is the link form given to the clipboard.
            Dictionary<String, Uri> copyText = new Dictionary<string, Uri>(1);
            // Both outs start as null, so a null wrapper returns them null with an empty
            // dictionary.
            bldResultString = null;
            bldResultURL = null;
            if (wrapper != null)
            {

                //get copy text
                bldResultString = String.Format("{0} {1}", wrapper.BuildDefinitonId, wrapper.Label);
                // Same URL as the open-in-browser command; the Uri constructor throws when the
                // joined string is not a valid absolute URI, and both copy handlers catch that and
                // show its message.
                bldResultURL = new Uri(String.Format("{0}{1}{2}", wrapper.RepositoryURL, BuildUIConstants.BUILD_PRESENTATION_URI, wrapper.ItemId));

                // Add throws on a duplicate key, but the dictionary is new and receives only this
                // one entry.
                copyText.Add(bldResultString, bldResultURL);

                // Copy to clip board
                ClipboardUtils.CopyToClipboard(bldResultString, copyText); //copy actual link when paste, display plain text
            }

            // Callers get the dictionary so they can copy again with a different text form, as the
            // copy URL command does.
            return copyText;
        }
    #endregion

    }
}
