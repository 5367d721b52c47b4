/*
 * Lets script in an embedded web page drive Visual Studio actions for a graphical baseline view,
 * and lets the page write to the trace log. The page sends a JSON request to RichClientEntryPoint,
 * which reads the op and function name, calls one of four actions and returns a serialized JSON
 * status string. Choosing streams runs later on the dispatcher, and its result reaches the page
 * through the AsyncCallCompleted event, tagged with the caller's requestId and callback name.
 * Every action reads the repository and component from the shared GraphicalBaselineInput, and most
 * first check that the user is logged in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.repository.client;
using System.Windows.Threading;
using System.Windows.Forms;
using com.ibm.team.foundation.ui.wpf;
using System.Windows;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common.transport;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.json;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// COM visibility is what lets the hosted WebBrowser expose this object to page script, so its
    /// public methods are callable from JavaScript.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class ScriptingMediatorObject
    {
        /// <summary>
        /// Work that shows UI or touches the browser is queued through this dispatcher, so it runs
        /// after the script call has returned.
        /// </summary>
        Dispatcher dispatcherObj;
        /// <summary>
        /// Supplies the repository, component ID and component name that every action works
        /// against.
        /// </summary>
        GraphicalBaselineInput input;
        /// <summary>
        /// Read only by CopyUrl, which checks that it is not null and not disposed before using it.
        /// </summary>
        System.Windows.Forms.WebBrowser webBrowser;

        /// <summary>
        /// Raised by GetStreams with a CallBackArg that holds the page's callback method name and a
        /// one-line JSON result.
        /// </summary>
        public event EventHandler AsyncCallCompleted;

        public ScriptingMediatorObject(GraphicalBaselineInput input, System.Windows.Forms.WebBrowser webBrowser, Dispatcher obj)
        {
            dispatcherObj = obj;
            this.input = input;
            this.webBrowser = webBrowser;
        }

        /// C# JavaScript Mediator

        const String GET_FUNCTIONS = "getFunctions";
        /// <summary>
        /// Keys and values read from incoming requests, for example
        /// {"op":"call","name":"addStreams","args":[...],"requestId":"7","returnCallback":"cb"}.
        /// </summary>
        const String OPERATION = "op";
        const String CALL = "call";
        const String NAME_ARG = "name";
        const String ADD_STREAMS = "addStreams";
        const String COMPARE_BASELINES = "compareBaselines";
        const String SHOW_REPOSITORY_FILES = "showRepositoryFilesView";
        const String COPY_URL = "copyURL";
        const String ARGS = "args";
        const String REQUESTID = "requestId";
        const String CALLBACK_METHOD = "returnCallback";
        /// <summary>
        /// Keys and values used to build replies; every reply carries OUTGOING_RESULT, and data
        /// goes under RETURN.
        /// </summary>
        const String OUTGOING_RESULT = "result";
        const String SUCCEEDED = "succeeded";
        const String STREAMUUIDS = "streamUUIDs";
        const String RETURN = "return";

        /// <summary>
        /// Returns an empty string whatever the input. The text that gets logged is taken, in
        /// order, from a lone string in a one-element array, then from an error object held in the
        /// second array element, and otherwise from the raw argument text.
        /// </summary>
        public String RichClientLog(String type, String argumentsJson)
        {
            object jsonObject = JSONObject.ParseAny(new StringReader(argumentsJson));
            String errString = null;
            if (jsonObject is JSONArray)
            {
                JSONArray jsonArr = jsonObject as JSONArray;
                // An array with one string element logs just that string, for example ["boom"]
                // logs boom.
                if (jsonArr.Count == 1 && jsonArr.Get(0) is String)
                {
                    errString = jsonArr.Get(0) as string;
                } 
                else if (jsonArr.Count >= 2)
                {
                    // The second element must be an object with all four of message, fileName,
                    // lineNumber and columnNumber, or the raw JSON is logged instead.
                    Object jsonErrorObj = jsonArr.Get(1);
                    if (jsonErrorObj is JSONObject && jsonErrorObj is JSONObject)

                    {
                        JSONObject jsonError = jsonErrorObj as JSONObject;
                        if (jsonError.Contains("message") && jsonError.Contains("fileName") && jsonError.Contains("lineNumber") && jsonError.Contains("columnNumber"))
                        {
                            errString = jsonError.Get("message") + ": " + jsonError.Get("fileName") +":" + jsonError.Get("lineNumber") + jsonError.Get("columnNumber");
                            if (jsonError.Contains("stack"))
                            {
                                // The stack text's LF breaks are turned into CRLF before it is
                                // appended.
                                errString = errString + " Stack Trace: " + jsonError.Get("stack").ToString().Replace("\n", "\r\n");
                            }
                        }
                    }
                }
            }
            // Covers non-array input, arrays whose shape did not match, and error objects missing
            // a required key.
            if (errString == null)
            {
                errString = argumentsJson;
            }

            // Matching is case-insensitive, so "ERROR" and "error" are treated the same; any other
            // type falls through and nothing is logged.
            switch (type.ToLower())
            {
                case "error":
                    RTCTrace.Msg(TraceLevel.Error, "Error reported from embedded browser page: " + errString);
                    break;
                case "warn":
                    RTCTrace.Msg(TraceLevel.Warning, "Warning reported from embedded browser page: " + errString);
                    break;
                case "info":
                    RTCTrace.Msg(TraceLevel.Info, "Trace information reported from embedded browser page: " + errString);
                    break;
                case "verbose":
                    RTCTrace.Msg(TraceLevel.Verbose, "Trace information reported from embedded browser page: " + errString);
                    break;
            }
            return "";
        }

        /// <summary>
        /// Always returns a JSON string and never throws. Parse failures and unknown names give
        /// protoError, exceptions thrown by an action give exceptionError, and accepted calls give
        /// succeeded.
        /// </summary>
        public String RichClientEntryPoint(String input)
        {
            JSONObject returnJson = null;
            JSONObject resultJson = new JSONObject();
            // Try parsing the input, return a protoError if it's not valid JSON
            try
            {
                returnJson = JSONObject.Parse(new StringReader(input));
            } 
            catch (Exception)
            {
                resultJson = new JSONObject();
                // A parse failure returns at once, so the code below can assume returnJson is not
                // null.
                resultJson[OUTGOING_RESULT] = RESULT_PROTOCOL_ERROR;
                resultJson[OUTGOING_ERROR_MESSAGE] = ScmUILibrary_VSResources.JSON_PARSE_ERROR;
                return SerializeJson(resultJson);
            }
            // A missing or non-string op becomes null. Neither Equals test then matches, so the
            // empty resultJson is serialized as the reply.
            var operation = returnJson[OPERATION] as string;
            try
            {
                if (GET_FUNCTIONS.Equals(operation))
                {
                    resultJson = GetFunctions();
                }
                else if (CALL.Equals(operation))
                {
                    var name = returnJson[NAME_ARG] as string;
                    if (ADD_STREAMS.Equals(name))
                    {

                        var streamsArg = returnJson[ARGS] as JSONArray;
                        var inputStreams = new List<string>();
                        // Each array element must be an object. Its keys are taken as stream IDs
                        // and its values are ignored, so [{"a":1},{"b":2}] yields ["a","b"].
                        foreach (JSONObject stream in streamsArg)
                        {
                            foreach (string streamId in stream.Keys)
                            {
                                inputStreams.Add(streamId);
                            }
                        }
                        // The request ID and callback name are captured here so the deferred
                        // picker can tag its later reply.
                        AddStreamInput addStreamsInput = new AddStreamInput() { inputStreams = inputStreams, 
                            requestId = returnJson[REQUESTID] as string,
                            jsCallBackMethod = returnJson[CALLBACK_METHOD] as string };
                        // The picker runs later on the dispatcher, so the succeeded reply below
                        // only means the request was queued. The chosen streams arrive through
                        // AsyncCallCompleted.
                        dispatcherObj.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {
                            GetStreams(addStreamsInput);
                        }));
                        resultJson = GetSuccessResult();
                    }
                    else if (COMPARE_BASELINES.Equals(name))
                    {
                        var compareBaselinesArg = returnJson[ARGS] as JSONArray;
                        // Expects at least two context objects in args. A shorter or malformed
                        // array throws, and the outer catch turns that into an exceptionError
                        // reply.
                        CompareBaselines(compareBaselinesArg[0] as JSONObject, compareBaselinesArg[1] as JSONObject);
                        resultJson = GetSuccessResult();
                    }
                    else if (SHOW_REPOSITORY_FILES.Equals(name))
                    {
                        var compareBaselinesArg = returnJson[ARGS] as JSONArray;
                        // Only args[0] is used, as the context to browse.
                        ShowRepositoryFilesView(compareBaselinesArg[0] as JSONObject);
                        resultJson = GetSuccessResult();
                    }
                    else if (COPY_URL.Equals(name))
                    {
                        CopyUrl();
                        resultJson = GetSuccessResult();
                    }
                    else
                    {
                        // An op of call with an unrecognized name is reported as a protocol error.
                        resultJson = new JSONObject();
                        resultJson[OUTGOING_RESULT] = RESULT_PROTOCOL_ERROR;
                        resultJson[OUTGOING_ERROR_MESSAGE] = String.Format(ScmUILibrary_VSResources.UNKNOWN_OPERATION, operation);
                    }
                } 
                return SerializeJson(resultJson);
            } 
            catch (Exception exception)
            {
                return GetExceptionResponse(exception);
            }
        }

        JSONObject GetSuccessResult()
        {
            JSONObject jsonObj = new JSONObject();
            jsonObj[OUTGOING_RESULT] = SUCCEEDED;
            return jsonObj;
        }

        /// <summary>
        /// Lists each callable function mapped to its own name, for example
        /// {"result":"succeeded","return":{"addStreams":"addStreams",...}}.
        /// </summary>
        JSONObject GetFunctions()
        {
            JSONObject json = GetSuccessResult();
            JSONObject functions = new JSONObject();
            functions[ADD_STREAMS] = ADD_STREAMS;
            functions[COMPARE_BASELINES] = COMPARE_BASELINES;
            functions[SHOW_REPOSITORY_FILES] = SHOW_REPOSITORY_FILES;
            functions[COPY_URL] = COPY_URL;
            json[RETURN] = functions;
            return json;
        }

        String SerializeJson(JSONObject json)
        {
            var writer = new StringWriter();
            json.Serialize(writer, true);
            var result = writer.ToString();
            return result;
        }

        /// <summary>
        /// Puts the stack trace in a one-element array under OUTGOING_EXCEPTION. If the message is
        /// null, the exception's full type name is sent in its place.
        /// </summary>
        String GetExceptionResponse(Exception e)
        {
            JSONObject errorMsg = new JSONObject();
            JSONArray exception = new JSONArray();
            exception.Add(e.StackTrace);
            errorMsg[OUTGOING_EXCEPTION] = exception;
            errorMsg[OUTGOING_RESULT] = RESULT_EXCEPTION_ERROR;
            if (e.Message != null)
            {
                errorMsg[OUTGOING_ERROR_MESSAGE] = e.Message;
            }
            else
            {
                errorMsg[OUTGOING_ERROR_MESSAGE] = e.GetType().FullName;
            }
            return SerializeJson(errorMsg);
        }

        const String RESULT_PROTOCOL_ERROR = "protoError";
        const String OUTGOING_ERROR_MESSAGE = "error_message";
        const String OUTGOING_EXCEPTION = "exception";
        const String RESULT_EXCEPTION_ERROR = "exceptionError";

        /// <summary>
        /// Runs on the dispatcher thread and shows a modal stream picker that hides the streams the
        /// page already has. It then raises AsyncCallCompleted with the chosen IDs. When the user
        /// is not logged in, it returns null and raises no event.
        /// </summary>
        List<string> GetStreams(AddStreamInput streamsInput)
        {
            if (DisplayMessageIfNotLoggedIn())
            {
                return null;
            }

            var repoURL = input.Repository.ConnectionInfo.RepositoryURI;
            var dataContext = new WorkspaceStreamPickerDataContext(input.Repository, false, false, false, true);
            // Stream IDs sent by the page are excluded, so the picker offers only streams not
            // already shown.
            dataContext.TobeExcludedItemIds = streamsInput.inputStreams;
            var pickerDialog = new WorkspaceStreamPickerDialog(null, dataContext);
            WPFUtil.ShowModalDialog(pickerDialog);
            var returnValue = (List<BasicWorkspaceDetails>)null;
            // Cancel, or a null selection, leaves returnValue null, and the reply then carries an
            // empty streamUUIDs array with a succeeded result.
            if (pickerDialog.DialogResult == true && pickerDialog.SelectedWorkspaces != null)
            {
                returnValue = pickerDialog.SelectedWorkspaces;
            }
            var selectedStreamIds = new List<String>();
            if (returnValue != null)
            {
                foreach (var selectedStream in returnValue)
                {
                    selectedStreamIds.Add(selectedStream.ItemId);
                }
            }

            // Builds {"result":"succeeded","requestId":...,"return":{"streamUUIDs":[...]}} so the
            // page can match this reply to its request.
            var jsonObj = new JSONObject();
            jsonObj[OUTGOING_RESULT] = SUCCEEDED;
            jsonObj[REQUESTID] = streamsInput.requestId;
            var subObj = new JSONObject();
            var jsonArray = new JSONArray();
            foreach (String selectedStreamId in selectedStreamIds)
            {
                jsonArray.Add(selectedStreamId);
            }
            subObj[STREAMUUIDS] = jsonArray;
            jsonObj[RETURN] = subObj;
            var buffer = new StringWriter();
            jsonObj.Serialize(buffer, true);
            var jsonString = buffer.ToString();
            // Every space and newline is removed, giving a single-line string to pass as the
            // callback argument.
            jsonString = jsonString.Replace(" ", "");
            jsonString = jsonString.Replace("\n", "");
            var result = new CallBackArg();
            result.callBackMethod = streamsInput.jsCallBackMethod;
            result.arg = jsonString;
            AsyncCallCompleted(this, result);
            return selectedStreamIds;
        }

        /// <summary>
        /// Turns both contexts into maps and runs a blocking operation behind a progress dialog.
        /// GetContextInfoStart fetches the details, then GetBaselineInfoCompleted opens the change
        /// set comparison.
        /// </summary>
        public void CompareBaselines(JSONObject context1, JSONObject context2)
        {

            if (DisplayMessageIfNotLoggedIn())
            {
                return;
            }

            var componentId = input.ComponentId;
            var contexts = new Dictionary<string, string>[]{convertJSONContext(context1), convertJSONContext(context2)};
            IProgressViewer viewer = new ProgressMonitorDialog(null, ScmUILibrary_VSResources.GETTING_BASELINE_INFORMATION);
            var runner = new OperationRunner<Dictionary<string, string>[], Value[]>(viewer);
            // Because the run is blocking, the entry point's succeeded reply is built only after
            // the operation has finished.
            runner.IsBlocking = true;
            runner.Run(new OperationRunner<Dictionary<string, string>[], Value[]>.RunWithProgress(GetContextInfoStart), contexts,
                new OperationRunner<Dictionary<string, string>[], Value[]>.RunCompleted(GetBaselineInfoCompleted));
        }

        /// <summary>
        /// Keys are compared case-insensitively, so "Baseline" and "baseline" count as the same
        /// key. Two keys that differ only by case make Add throw, and so does a value that is not a
        /// string when it is cast.
        /// </summary>
        Dictionary<string,string> convertJSONContext(JSONObject context)
        {
            var aMap = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in context.Keys)
            {
                aMap.Add(key, (string)context.Get(key));
            }
            return aMap; 
        }

        /// <summary>
        /// Loads the repository file browser tool window at the baseline or change history named in
        /// the context. If the provider, the tool window or the view is missing, it returns without
        /// doing anything.
        /// </summary>
        private void ShowRepositoryFilesView(JSONObject jsonContext)
        {
            var repositoryFilesProvider =
                Package.GetGlobalService(typeof (SRepositoryFileBrowserToolWindowProvider)) as
                    IRepositoryFileBrowserToolWindowProvider;
            if (repositoryFilesProvider != null)
            {
                // Get the view
                RepositoryFileBrowserToolWindow fileBrowser = repositoryFilesProvider.GetToolWindow_FileBrowser();
                if (fileBrowser != null)
                {
                    RepositoryBrowserView view = fileBrowser.GetFileBrowserView();
                    if (view != null)
                    {
                        // The login check comes only after the view has been found, so a missing
                        // view never shows the not-logged-in message.
                        if (DisplayMessageIfNotLoggedIn())
                        {
                            return;
                        }

                        if (jsonContext != null)
                        {
                            string selectedVersionableId = null;
                            string selectedVersionableIdType = null;
                            var context = convertJSONContext(jsonContext);
                            // A baseline key takes priority over a change history key. If neither
                            // is present, both the ID and its type stay null.
                            if (context.ContainsKey("baseline"))
                            {
                                selectedVersionableId = context["baseline"];
                                selectedVersionableIdType = "baseline";
                            }
                            else if (context.ContainsKey(FilesystemClient.CHANGEHISTORY))
                            {
                                selectedVersionableId = context[FilesystemClient.CHANGEHISTORY];
                                selectedVersionableIdType = FilesystemClient.CHANGEHISTORY;
                            }

                            var showVersionInRespositoryBrowser = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;

                            // Browsing starts at folder level for the input's component, with
                            // locks hidden.
                            ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(input.Repository,
                                selectedVersionableId,
                                input.ComponentId,
                                RepositoryItemType.FOLDER,
                                showVersionInRespositoryBrowser,
                                null, selectedVersionableIdType)
                            {
                                showLocks = false
                            };
                            view.LabelContent = input.ComponentName;
                            view.LoadContents(parms);
                        }
                    }
                }
            }
        }

        private void CopyUrl()
        {
            // Deferred to the dispatcher thread. The browser is checked there, since it may have
            // been disposed by the time the delegate runs.
            dispatcherObj.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (webBrowser != null && !webBrowser.IsDisposed)
                {
                    // The loaded document's URL is preferred, and the browser's own Url is used
                    // only when no document exists.
                    var url = webBrowser.Document != null? webBrowser.Document.Url : webBrowser.Url;
                    if (url != null)
                    {
                        ClipboardUtils.CopyToClipboardAsText(url.ToString());
                    }
                }
            }));
        }

        /// <summary>
        /// Fills one slot per context, in the same order. A baseline context gets its first
        /// BaselineDTO from the repository, and a workspace context gets its workspace details. A
        /// context with neither key leaves its slot null.
        /// </summary>
        private Value[] GetContextInfoStart(Dictionary<string, string>[] contexts, IProgressMonitor monitor)
        {
            var contextInfos = new Value[contexts.Length];
            // Work totals 100 units and each fetch gets a 50-unit sub-monitor, so the two contexts
            // of a comparison fill the bar.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_BASELINE_INFORMATION, 100);
            try
            {
                for (var i = 0; i < contexts.Length; i++)
                {
                    var context = contexts[i];
                    if (context.ContainsKey("baseline"))
                    {
                        var baselineId = context["baseline"];
                        var baselinesInfo = FilesystemClient.DefaultInstance.GetBaselines(input.Repository, new List<string> { baselineId },
                                                       new SubProgressMonitor(monitor, 50));
                        contextInfos[i] = baselinesInfo.BaselinesInRepository[0];
                    }
                    
                    else if (context.ContainsKey("workspace"))
                    {
                        var workspaceId = context["workspace"];
                        contextInfos[i] = FilesystemClient.DefaultInstance.GetWorkspaceDetails(input.Repository.ConnectionInfo.RepositoryURI, workspaceId, false, false, new SubProgressMonitor(monitor, 50));
                    }
                }
            } 
            finally
            {
                // Done runs in finally, so the progress dialog closes even when a fetch throws.
                monitor.Done();
            }
            return contextInfos;
        }


        /// <summary>
        /// Receives the contexts and fetched values from the runner. Cancellation is only traced
        /// and a failure goes to the exception handler, so a comparison opens only when the fetch
        /// succeeded.
        /// </summary>
        private void GetBaselineInfoCompleted(Dictionary<string, string>[] contexts, Value[] result, bool isCanceled, Exception error)
        {
            if (isCanceled)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ScriptingMediatorObject::GetBaselineInfoCompleted: IsCanceled true");
            }
            else if (error != null)
            {
                ExceptionHandler.HandleException("Unable to get the Baseline information", error.Message, error);
            }
            else
            {
                try
                {
                    // result[0] and result[1] line up with contexts[0] and contexts[1], so name A
                    // and name B describe the same sides as contextA and contextB.
                    String workspaceNameA = GetContextName(result[0]);
                    String workspaceNameB = GetContextName(result[1]);
                    String repoURL = input.Repository.ConnectionInfo.RepositoryURI;
                    var contextA = GetParmsContext(contexts[0], repoURL);
                    var contextB = GetParmsContext(contexts[1], repoURL);
                    // Context B's item ID and type are passed as the explorer's main context.
                    SetConfigAndCallCE(input.ComponentId, repoURL, contextB.itemId, contextB.type, workspaceNameA, workspaceNameB, contextA, contextB, null, null);
                } 
                catch (Exception e)
                {
                    // A failure here, such as a workspace context missing its component key, is
                    // traced and not shown to the user.
                    RTCTrace.Msg(TraceLevel.Error, "Error getting baseline information" + e.Message);
                }
            }
        }

        /// <summary>
        /// A baseline becomes a flat context. Anything else is treated as a workspace, nested as
        /// workspace, then component, then change history, and it needs all three keys or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private ParmsContext GetParmsContext(Dictionary<string, string> context, String repositoryUrl)
        {
            if (context.ContainsKey("baseline"))
            {
                return new ParmsContext() {
                    itemId = context["baseline"],
                    repositoryUrl = repositoryUrl,
                    type = "baseline" 
                };
            }
            return new ParmsContext() {
                itemId = context["workspace"],
                repositoryUrl = repositoryUrl,
                type = "workspace",
                subContext = new ParmsContext()
                {
                    repositoryUrl = repositoryUrl,
                    itemId = context[FilesystemClient.COMPONENT],
                    type = FilesystemClient.COMPONENT,
                    subContext = new ParmsContext()
                    {
                        repositoryUrl = repositoryUrl,
                        itemId = context[FilesystemClient.CHANGEHISTORY],
                        type = FilesystemClient.CHANGEHISTORY
                    }
                }
            };
        }

        /// <summary>
        /// A workspace gives its name and a baseline gives "Id:Name", for example Id 5 with Name
        /// Beta gives "5:Beta". Any other value, including null, gives an empty string.
        /// </summary>
        private String GetContextName(Value contextValue)
        {
            if (contextValue is WorkspaceDetailsDTO)
            {
                return (contextValue as WorkspaceDetailsDTO).Name;
            }
            else if (contextValue is BaselineDTO)
            {
                var baselineDto = contextValue as BaselineDTO;
                var baselineId = baselineDto.Id;
                return String.Format("{0}:{1}", baselineDto.Id, baselineDto.Name);
            }
            return "";
        }
        
        /// <summary>
        /// Callers abort when this returns true.
        /// </summary>
        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(null, input.Repository);
        }

        /// <summary>
        /// Opens the change set explorer in compare mode with both contexts and their display
        /// names, with no preselected change sets and not as incoming.
        /// </summary>
        private void SetConfigAndCallCE(String componentId, String repoURL, String contextID, String contextType, String workspaceNameA, String workspaceNameB, ParmsContext contextA, ParmsContext contextB, String componentContainerItemIdA, String componentContainerItemIdB)
        {
            var provider =
                Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)) as
                    IChangeSetExplorerViewProvider;
            ChangeSetConfigInput configInput = new ChangeSetConfigInput()
            {
                ChangeSetIDs = null,
                ComponentID = componentId,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.OPENMODE_COMPARE,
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
            // The provider is used without a null check, so an unavailable explorer service throws
            // here. The exception is caught and traced by GetBaselineInfoCompleted.
            ChangeSetExplorerView changeSetExplorerView = provider.GetChangeSetExplorerView();
            changeSetExplorerView.ShowChangeSets(configInput);
        }
    }
}
