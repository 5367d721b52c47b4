/*
 * Handles the "createWorkspace" call from the embedded page by creating a new workspace from a
 * selected component state at a history date. The request's first argument gives that state and
 * date. From them a history reference is built and placed in a shared dictionary with the
 * dispatcher. A runner with IsBlocking set fetches the workspace details, and its completion
 * callback asks the user for a name. A second runner then creates the workspace, and its callback
 * announces the new workspace through ScmEventMediator. Failures in either run are shown through
 * ExceptionHandler rather than returned to the page.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    public class CreateWorkspaceFromHistoryHook : ScriptingHook
    {
        public const String CREATE_WORKSPACE_FROM_HISTORY = "createWorkspace";
        private const String KEY_PARMS_HISTORY_REFERENCE = "parmsHistoryReference";
        private const string KEY_DISPATCHER = "dispatcher";
        private const string KEY_WORKSPACE = "workspace";
        private const string KEY_REPOSITORY = "repository";
        private const string KEY_NEW_WORKSPACE_NAME = "newWorkspaceName";

        private const string FIELD_SELECTED_STATE = "selectedState";
        private const string FIELD_HISTORY_DATE = "historyDate";

        public CreateWorkspaceFromHistoryHook(ScriptingMediatorInput input) : base(input)
        {
            this.Name = CREATE_WORKSPACE_FROM_HISTORY;
        }

        /// <summary>
        /// Returns null when the first argument is not a JSON object, which the mediator turns into
        /// a protoError reply. A field of the wrong type makes a cast throw, and the mediator
        /// reports that as an exceptionError.
        /// </summary>
        public override JSONObject invokeOperation(string requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            JSONArray argObject = operationArgs as JSONArray;
            JSONObject paramObj = argObject[0] as JSONObject;
            if(paramObj == null)
            {
                return (null);
            }

            // The repository URL comes from the mediator input, while the workspace, component and
            // state come from the selected state.
            var state = (WorkspaceComponentState)GetField(FIELD_SELECTED_STATE, paramObj);
            var historyDate = (DateTime)GetField(FIELD_HISTORY_DATE, paramObj);
            var parmsHistoryReference = new ParmsHistoryReference()
            {
                repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
                workspaceId = state.Workspace.ItemId,
                componentId = state.Component.ItemId,
                state = state.State
            };

            // This dictionary travels through both stages. The first stage adds the workspace and
            // repository, and the prompt adds the new name.
            var parms = new Dictionary<string, object>()
            {
                {KEY_DISPATCHER, dispatcher},
                {KEY_PARMS_HISTORY_REFERENCE, parmsHistoryReference},
                {FIELD_HISTORY_DATE, historyDate}
            };

            IProgressViewer progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE);
            OperationRunner<Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(progressViewer);
            runner.IsBlocking = true;
            runner.Run(GetWorkspaceDetails, parms, PostGetWorkspaceDetails);

            // Reports success to the page no matter what the two runs later do.
            return GetSuccessResult();
        }

        #region GetWorkspaceDetails
        /// <summary>
        /// Resolves the repository by URL and throws UnknownRepositoryException, listing the known
        /// repositories, when none matches. It returns the same dictionary it received, so the next
        /// stage still sees the dispatcher, reference and date.
        /// </summary>
        private Dictionary<string, Object> GetWorkspaceDetails(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            ParmsHistoryReference parmsHistoryReference = (ParmsHistoryReference)args[KEY_PARMS_HISTORY_REFERENCE];

            var repoClient = TeamPlatform.GetTeamRepositoryClient();
            var repository = repoClient.GetTeamRepository(parmsHistoryReference.repositoryUrl);
            if (repository == null)
            {
                throw new UnknownRepositoryException(parmsHistoryReference.repositoryUrl, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

            var workspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, parmsHistoryReference.workspaceId, false, false, new SubProgressMonitor(monitor, 30));
            args[KEY_WORKSPACE] = workspace;
            args[KEY_REPOSITORY] = repository;
            return args;
        }

        /// <summary>
        /// Does nothing on cancel and shows the error on failure. A null workspace name falls back
        /// to a generic label. When the user cancels or enters a blank name, the operation stops
        /// there and no workspace is created.
        /// </summary>
        private void PostGetWorkspaceDetails(Dictionary<string, object> input, Dictionary<string, object> output, bool isCanceled, Exception exception)
        {
            if (isCanceled) return;

            if (exception != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE, SCMUILibraryResources.CreateWorkspaceHook_ERROR_GETTING_DETAILS, exception);
                return;
            }

            var workspace = (WorkspaceDetailsDTO)output[KEY_WORKSPACE];
            var previousName = workspace.Name;
            if(previousName == null)
            {
                previousName = SCMUILibraryResources.CREATE_WORKSPACE_UNKNOWN_NAME;
            }

            var date = (DateTime)output[FIELD_HISTORY_DATE];
            var name = Prompt(previousName, date);
            if (name != null)
            {
                output[KEY_NEW_WORKSPACE_NAME] = name;

                // This second runner does not set IsBlocking. It takes the first stage's output
                // dictionary as its arguments.
                IProgressViewer progressViewer = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE);
                OperationRunner <Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(progressViewer);
                runner.Run(CreateWorkspaceFromHistory, output, PostCreateWorkspaceFromHistory);
            }
        }
        #endregion

        #region CreateWorkspaceFromHistory
        /// <summary>
        /// Gives all 100 work units to the create call and marks the monitor done even when
        /// creation throws. It returns a new dictionary that holds only the workspace.
        /// </summary>
        private Dictionary<string, object> CreateWorkspaceFromHistory(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            ParmsHistoryReference parmsHistoryReference = (ParmsHistoryReference)args[KEY_PARMS_HISTORY_REFERENCE];
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE, 100);
            try
            {
                ITeamRepository repository = (ITeamRepository)args[KEY_REPOSITORY];
                string workspaceName = (string)args[KEY_NEW_WORKSPACE_NAME];

                var workspace = FilesystemClient.DefaultInstance.CreateWorkspaceFromHistory(repository, workspaceName, string.Empty, parmsHistoryReference, new SubProgressMonitor(monitor, 100));
                return new Dictionary<string, object>()
                {
                    {KEY_WORKSPACE, workspace },
                };
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Also does nothing when output lacks a workspace.
        /// </summary>
        private void PostCreateWorkspaceFromHistory(Dictionary<string, object> input, Dictionary<string, object> output, bool isCanceled, Exception exception)
        {
            if (isCanceled) return;

            if (exception != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE, SCMUILibraryResources.CreateWorkspaceHook_ERROR_CREATING_WORKSPACE, exception);
                return;
            }

            WorkspaceWorkingCopy workspace = null;
            if(output != null && output.ContainsKey(KEY_WORKSPACE))
            {
                workspace = (WorkspaceWorkingCopy)output[KEY_WORKSPACE];
            }

            if(workspace == null)
            {
                return;
            }

            // Read from input because the creation stage's output holds only the workspace.
            Dispatcher dispatcher = (Dispatcher)input[KEY_DISPATCHER];
                                
            ScmEventMediator.DefaultInstance.OnWorkspaceCreated(dispatcher, workspace);
        }
#endregion

        #region Prompt
        /// <summary>
        /// The default name formats a resource string with the previous name as {0} and the history
        /// date as {1}. Whitespace-only input is treated as cancel, but other input is returned
        /// untrimmed, so "  ws " comes back as typed.
        /// </summary>
        private string Prompt(string previousName, DateTime date)
        {
            var defaultName = string.Format(SCMUILibraryResources.CREATE_WORKSPACE_FROM_HISTORY_DEFAULT_NAME, previousName, date);
            var inputDialog = new InputDialog(null, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, SCMUILibraryResources.CREATE_WORKSPACE_ENTER_NAME, defaultName);
            inputDialog.ShowModalDialog();

            // the result is null if the user cancels the dialog
            string result = inputDialog.Result;
            if (result != null && result.Trim().Length > 0)
            {
                return result;
            }

            return null;
        }
        #endregion

    }
}
