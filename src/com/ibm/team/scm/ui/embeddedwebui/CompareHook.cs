/*
 * Opens the change set explorer to compare two contexts that an embedded page sends, each either a
 * baseline or a workspace, with an optional date for a workspace. invokeOperation reads the
 * arguments in the layout that matches the name the hook was built with, then calls Compare
 * directly on the calling thread. Compare turns both contexts into string maps and fetches their
 * details in a blocking operation run through GetContextInfoStart. From those details it builds
 * display names and ParmsContext values. SetConfigAndCallCE then hands everything to the explorer
 * view obtained from the global service. Success is returned only after that work ends or fails.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.dtos;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using com.ibm.team.filesystem.changeset.ui;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.changeset.data;
namespace com.ibm.team.scm.ui.embeddedwebui
{
    public class CompareHook : ScriptingHook
    {

        public const String COMPARE_BASELINES = "compareBaselines";
        public const String COMPARE_HISTORIES = "compareHistories";

        private const String CONTEXT = "context";
        private const String CONTEXT_DATE = "date";

        //constructor
        public CompareHook(string functionName, ScriptingMediatorInput input)
            : base(input)
        {
            // The name chosen here decides which argument layout invokeOperation expects. With any
            // other name, invokeOperation does nothing and still returns success.
            this.Name = functionName;
        }


       /// <summary>
        /// This method is called when compare method is invoked which is one of the two(compareBaselines, compareHistories) methods in CompareHook. 
        /// It gets the data from the HTML file and call Compare method based on whether the compare request is for compare activity(compareHistories) 
        /// OR compare snapshot(compareBaselines).
        /// </summary>
        /// <param name="requestId">unique request id passed from html display</param>
        /// <param name="operationArgs">JSONObject passed from HTML</param>
        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, System.Windows.Threading.Dispatcher dispatcher)
        {
            JSONArray operationArguments = operationArgs as JSONArray;

            if (this.Name.Equals(COMPARE_BASELINES))
            {
                // compareBaselines sends two context objects at array positions 0 and 1. No dates
                // are passed, so neither display name gets a date.
                Compare(operationArguments[0] as JSONObject, operationArguments[1] as JSONObject);
            }
            else if (this.Name.Equals(COMPARE_HISTORIES))
            {
                // compareHistories sends one object holding localReference, remoteReference and a
                // "dates" list.
                JSONObject param = operationArguments[0] as JSONObject;
                JSONObject context1 = param.Get("localReference") as JSONObject;
                JSONObject context2 = param.Get("remoteReference") as JSONObject;

                List<object> datesObj = GetListField("dates", param);
                // Each entry is cast straight to DateTime, so the list must already hold DateTime
                // values, not strings.
                List<DateTime> dates = datesObj.ConvertAll(date => (DateTime)date);
                Compare(context1, context2, dates);
            }
            return GetSuccessResult();
        }

        private void Compare(JSONObject context1, JSONObject context2, List<DateTime> dates = null)
        {
            // Without a login the method returns before any fetch, and the page still receives
            // success from invokeOperation.
            if (!EditorUtil.PromptLoginDialogIfNotLoggedIn(null, Input.Repository))
            {
                return;
            }

            // Position matters from here on: index 0 is context A and index 1 is context B.
            // contextList and dates are read at the same indexes.
            Dictionary<String, String>[] contextMaps =
                new Dictionary<String, string>[]{
                    convertJSONContext(context1), convertJSONContext(context2)};

            IProgressViewer viewer =
                new ProgressMonitorDialog(null,
                                          ScmUILibrary_VSResources.GETTING_CONTEXT_INFORMATION);
            OperationRunner<Dictionary<String, String>[], Value[]> runner =
                new OperationRunner<Dictionary<String, string>[], Value[]>(viewer);
            // Blocking makes Run hand back the fetched values before the code continues, which the
            // direct indexing of contextList below relies on.
            runner.IsBlocking = true;

            Value[] contextList =
                runner.Run(
                  GetContextInfoStart,
                  contextMaps,
                  null);

            try
            {
                // Missing dates fall back to DateTime.MinValue, which GetContextName treats as no
                // date. For example, a one-entry dates list dates only the first name.
                DateTime date1 = dates != null && dates.Count > 0 ? dates[0] : DateTime.MinValue;
                DateTime date2 = dates != null && dates.Count > 1 ? dates[1] : DateTime.MinValue;

                string contextName1 = GetContextName(contextList[0], date1);
                string contextName2 = GetContextName(contextList[1], date2);

                string repoURL = Input.Repository.ConnectionInfo.RepositoryURI;
                //create context A
                ParmsContext parmsContextA = GetParmsContext(contextMaps[0], repoURL);
                //create context B
                ParmsContext parmsContextB = GetParmsContext(contextMaps[1], repoURL);

                // The explorer's single context id and type are taken from context A alone.
                string contextID = parmsContextA.itemId;
                string contextType = parmsContextA.type;

                if (contextType.Equals("historyreference"))
                {
                    contextType = "workspace";
                }


                string workspaceNameA = contextName1;
                string workspaceNameB = contextName2;

                // No component container ids are supplied for either side.
                SetConfigAndCallCE(Input.ComponentId, repoURL, contextID, contextType, workspaceNameA, workspaceNameB, parmsContextA, parmsContextB, null, null);
            }
            catch (Exception e)
            {
                // Any failure while building names or contexts is only traced, and no explorer
                // view is opened.
                RTCTrace.Msg(TraceLevel.Error, "Error getting context information" + e.Message);
            }
        }

        private Value[] GetContextInfoStart(Dictionary<String, String>[] contexts, IProgressMonitor monitor)
        {
            // The array matches the input length. An entry stays null when its map has no baseline
            // key and no workspace key.
            Value[] results = new Value[contexts.Length];
            // Each fetch below claims 50 of the 100 work units, so two contexts fill the total.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_CONTEXT_INFORMATION, 100);

            try
            {
                for (int i = 0; i < contexts.Length; i++)
                {
                    Dictionary<string, string> context = contexts[i];
                    // Keys are checked in order of precedence: "baseline" first, then "workspace",
                    // then "WorkspaceComponentState.workspace".
                    if (context.ContainsKey("baseline"))
                    {
                        string baselineString = context["baseline"];
                        GetBaselinesDTO baselines = (com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetBaselines(Input.Repository, new List<string> { baselineString }, new SubProgressMonitor(monitor, 50)));
                        // Only one baseline id was requested, so only the first returned baseline
                        // is kept.
                        results[i] = baselines.BaselinesInRepository[0];
                    }
                    else
                    {
                        string workspace = null;
                        if (context.ContainsKey("workspace"))
                        {
                            workspace = context["workspace"];
                        }
                        else if (context.ContainsKey("WorkspaceComponentState.workspace"))
                        {
                            workspace = context["WorkspaceComponentState.workspace"];
                        }

                        if (workspace != null)
                        {
                            WorkspaceDetailsDTO workspaceValue = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(Input.Repository.ConnectionInfo.RepositoryURI, workspace, false, false, new SubProgressMonitor(monitor, 50));
                            results[i] = workspaceValue;
                        }
                    }
                }

                return results;
            }
            finally
            {
                // The finally block marks the monitor done even when a fetch throws.
                monitor.Done();
            }
        }

        private string GetContextName(Value contextValue, DateTime date)
        {
            // A workspace yields its name, formatted with the date through a resource string
            // unless the date is MinValue. A baseline yields "Id:Name", so id 3 named Release
            // gives "3:Release". Any other value, including null, yields an empty string.
            if (contextValue is WorkspaceDetailsDTO)
            {
                string s = (contextValue as WorkspaceDetailsDTO).Name;
                if (!date.Equals(DateTime.MinValue))
                {
                    return string.Format(ScmUILibrary_VSResources.COMPARE_HOOK_WORKSPACE_AT_DATE, s, date);
                }
                else
                {
                    return s;
                }
            }
            else if (contextValue is BaselineDTO)
            {
                BaselineDTO baseline = contextValue as BaselineDTO;
                return String.Format("{0}:{1}", baseline.Id, baseline.Name);
            }

            return "";
        }

        private void SetConfigAndCallCE(string componentId, string repoURL, string contextID, string contextType, string workspaceNameA, string workspaceNameB
            , ParmsContext contextA, ParmsContext contextB, string componentContainerItemIdA, string componentContainerItemIdB)
        {

            // The explorer provider is looked up through the Visual Studio global service provider
            // on every comparison.
            IChangeSetExplorerViewProvider service = Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)) as IChangeSetExplorerViewProvider;

            // ChangeSetIDs is null, so the input names no change sets itself. The two contexts and
            // the names from GetContextName fill the A and B fields instead.
            ChangeSetConfigInput input = new ChangeSetConfigInput
            {
                ChangeSetIDs = null,
                ComponentID = componentId,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.SHOW_CHANGESET_WITH_CONTEXT,
                RepositoryURL = repoURL,
                ContextID = contextID,
                ContextIDType = contextType,
                OnlyInGroupNameA = workspaceNameA,
                OnlyInGroupNameB = workspaceNameB,
                ContextA = contextA,
                ContextB = contextB,
                ComponentContainerItemIdA = componentContainerItemIdA,
                ComponentContainerItemIdB = componentContainerItemIdB
            };

            var view = service.GetChangeSetExplorerView();
            view.ShowChangeSets(input);
        }
    }
}
