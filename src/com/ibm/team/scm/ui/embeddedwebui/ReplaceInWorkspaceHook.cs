/*
 * Handles the web page's replaceInWorkspace request by rolling components of a workspace back to a
 * chosen state. invokeOperation reads the workspace, the selected state and the component handles
 * from the first element of the argument array. It turns them into REST parameter objects inside
 * one dictionary and asks for confirmation when the workspace has unresolved changes. It then
 * hands the dictionary to PerformRollback through an OperationRunner with a progress dialog.
 * PerformRollback unpacks the same dictionary by the KEY_ constants, so both methods must agree on
 * those keys.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    class ReplaceInWorkspaceHook : ScriptingHook
    {
        /// <summary>
        /// Operation name the page uses to reach this hook; the constructor assigns it to Name.
        /// </summary>
        public const string REPLACE_IN_WORKSPACE = "replaceInWorkspace";
        /// <summary>
        /// Field names read from the JSON argument structure described on invokeOperation.
        /// </summary>
        private const string FIELD_SELECTED_STATE = "selectedState";
        private const string FIELD_COMPONENT_IDS = "componentIds";

        /// <summary>
        /// Keys of the dictionary built in invokeOperation and read back in PerformRollback;
        /// renaming one side alone makes the cast lookups in PerformRollback fail.
        /// </summary>
        private const string KEY_DISPATCHER = "dispatcher";
        private const string KEY_WORKSPACE = "workspace";
        private const string KEY_SEED = "seed";
        private const string KEY_COMPONENT_IDS = "componentIds";
        private const string KEY_TYPE = "TYPE";
        private const string KEY_VALUE = "VALUE";

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The argument for the mediator.</param>
        public ReplaceInWorkspaceHook(ScriptingMediatorInput input)
            : base(input)
        {
            this.Name = REPLACE_IN_WORKSPACE;
        }

        /// <inheritDoc/> 
        /// References may appear in a structure provided as input to the routine. All references must refer 
        /// to objects that either appear later in the JSON or a previous request.
        /// 
        /// operationArgs contain array of the structures
        /// [ 
        ///     { workspace, selectedState, componentIds }
        /// ]
        ///
        public override JSONObject invokeOperation(String requestId, object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            JSONArray argsArray = operationArgs as JSONArray;
            // Only the first element of the array is used and any further structures are ignored;
            // a first element that is not a JSONObject ends the call with null before any dialog
            // or rollback.
            JSONObject args = argsArray[0] as JSONObject;
            if (args == null)
                return null;

            // A missing workspace field ends the call with null, so nothing is rolled back.
            IWorkspaceHandle wsHandle = (IWorkspaceHandle)GetField(KEY_WORKSPACE, args);
            if (wsHandle == null)
                return null;

            // Names the workspace to change by its item id and the server's public URI.
            ParmsWorkspace wsParms = new ParmsWorkspace()
            {
                workspaceItemId = wsHandle.ItemId,
                repositoryUrl = this.Input.Repository.ServerInfo.PublicUri
            };

            WorkspaceComponentState selectedState = (WorkspaceComponentState)GetField(FIELD_SELECTED_STATE, args);
            // The seed is the history point to roll back to, built from the selected state's
            // workspace, component and state; its repository URL comes from ConnectionInfo rather
            // than the PublicUri used for the target workspace.
            ParmsHistoryReference seed = new ParmsHistoryReference()
            {
                repositoryUrl = this.Input.Repository.ConnectionInfo.RepositoryURI,
                workspaceId = selectedState.Workspace.ItemId,
                componentId = selectedState.Component.ItemId,
                state = selectedState.State
            };

            // Each handle in the componentIds list becomes its item id string, so three component
            // handles yield three id strings, later passed on as an array.
            List<string> componentIds = GetListField(FIELD_COMPONENT_IDS, args).ConvertAll<string>(delegate(object item) { return ((IItemHandle)item).ItemId; });

            // The runner delegate takes a single argument, so everything the rollback needs
            // travels in this map; PerformRollback reads only the workspace, seed and componentIds
            // entries.
            Dictionary<string, object> map = new Dictionary<string, object>()
            { 
                { KEY_DISPATCHER, dispatcher }, 
                { KEY_WORKSPACE, wsParms }, 
                { KEY_SEED, seed}, 
                { KEY_COMPONENT_IDS, componentIds.ToArray() } 
            };

            WorkspaceWorkingCopy workingCopy = new WorkspaceWorkingCopy(this.Input.Repository, (wsHandle as Workspace));
            if (workingCopy == null)
                return null;               

            // With unresolved changes the user must press OK; Cancel, which is the default button,
            // returns null and skips the rollback entirely.
            if (WorkspaceOperationHandlerUtils.HasUnresolvedChanges(workingCopy))
            {
                MessageBoxResult messageBoxResult = MessageDialog.OkCancel(CommonScmMessages.CONFIRM_UNLOAD_TITLE, SCMUILibraryResources.CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES, MessageBoxResult.Cancel);
                if (messageBoxResult != MessageBoxResult.OK)
                    return null;
            }

            // Perform the rollback of the workspace
            IProgressViewer view = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_WORKSPACE_ROLLBACK);

            OperationRunner<Dictionary<string, object>, Dictionary<string, object>> operationRunner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(view);
            operationRunner.IsBlocking = true;
            // PerformRollback receives the map built above together with the progress monitor
            // supplied by the runner.
            operationRunner.Run(new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>.RunWithProgress(PerformRollback), map);

            return GetSuccessResult();
        }

        /// <summary>
        /// Runs on the runner's behalf: casts the three entries back to their types and runs the
        /// rollback operation with the monitor, returning the same map unchanged.
        /// </summary>
        private Dictionary<string, object> PerformRollback(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            ParmsWorkspace wsParms = (ParmsWorkspace)args[KEY_WORKSPACE];
            ParmsHistoryReference seed = (ParmsHistoryReference)args[KEY_SEED];
            string[] componentIds = (string[])args[KEY_COMPONENT_IDS];
            
            WorkspaceUpdateByRollbackOperation op = new WorkspaceUpdateByRollbackOperation(wsParms, seed, componentIds);
            op.Run(monitor);
           
            return args;            
        }
    }
}
