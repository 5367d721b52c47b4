/*
 * Connects a page hosted in a Windows Forms WebBrowser to desktop operations through JSON text.
 * The page sends requests to RichClientEntryPoint: "getFunctions" lists the operation names, and
 * "call" routes by name to the built-in copyURL or to a ScriptingHook that populateHooks
 * registered in Hooks during construction. Each reply is serialized JSON whose "result" field is
 * "succeeded", "protoError" or "exceptionError". Hooks that finish later call invokeCallback,
 * which wraps their result with the request id and raises AsyncCallCompleted with a CallBackArg
 * naming the page function to call. RichClientLog sends the page's log messages to RTCTrace.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.Windows.Threading;
using System.Windows.Forms;

using com.ibm.team.foundation.json;
using System.IO;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Event data for AsyncCallCompleted: the name of the page-side function to call, and its
    /// single argument as one line of JSON text.
    /// </summary>
    public class CallBackArg : EventArgs
    {
        public string callBackMethod;
        public string arg;
    }

    /// <summary>
    /// Marked COM-visible, so its public members can be reached through COM.
    /// </summary>
    [ComVisible(true)]
    public class EmbeddedScriptingMediator
    {

        #region JSON Parameter Names
        protected const String GET_FUNCTIONS = "getFunctions";
        protected const String OPERATION = "op";
        protected const String CALL = "call";
        protected const String NAME_ARG = "name";
        protected const String COPY_URL = "copyURL";
        protected const String ARGS = "args";
        public const String REQUESTID = "requestId";
        protected const String CALLBACK_METHOD = "returnCallback";
        public const String OUTGOING_RESULT = "result";
        public const String SUCCEEDED = "succeeded";
        protected const String RETURN = "return";
        protected const String RESULT_PROTOCOL_ERROR = "protoError";
        protected const String OUTGOING_ERROR_MESSAGE = "error_message";
        protected const String OUTGOING_EXCEPTION = "exception";
        protected const String RESULT_EXCEPTION_ERROR = "exceptionError";
        #endregion

        /// <summary>
        /// Maps operation names used in "call" requests to their hooks, and is also the set of
        /// names GetFunctions reports; only populateHooks fills it.
        /// </summary>
        protected Dictionary<String, ScriptingHook> Hooks
        {
            get;
            private set;
        }

        /// <summary>
        /// Passed to every hook call and used by CopyUrl to run browser and clipboard work on the
        /// dispatcher's thread.
        /// </summary>
        protected Dispatcher dispatcherObj;

        public event EventHandler AsyncCallCompleted;
        public event EventHandler AddScripts;

        private System.Windows.Forms.WebBrowser webBrowser;

        protected ScriptingMediatorInput input;
        /// <summary>
        /// Hooks must be created before populateHooks, a virtual call, and input must be set first
        /// because the hook constructors receive it.
        /// </summary>
        public EmbeddedScriptingMediator(ScriptingMediatorInput input, System.Windows.Forms.WebBrowser webBrowser, Dispatcher obj)
        {
            this.dispatcherObj = obj;
            this.webBrowser = webBrowser;
            this.input = input;
            Hooks = new Dictionary<String, ScriptingHook>();
            populateHooks();
        }

        /// <summary>
        /// Indexer assignment overwrites, so an override that registers an existing name replaces
        /// the hook for that name.
        /// </summary>
        protected virtual void populateHooks()
        {
            Hooks[CreateWorkspaceFromHistoryHook.CREATE_WORKSPACE_FROM_HISTORY] = new CreateWorkspaceFromHistoryHook(input);
            Hooks["selectUser"] = new usercontrols.embeddedwebui.SelectUserHook(this, input);

            Hooks["replaceInWorkspace"] = new ReplaceInWorkspaceHook(input);
        }

        

        #region Logger
        /// <summary>
        /// Builds a log message from the parsed arguments and traces it at the level named by type.
        /// That type is matched case-insensitively, and types other than error, warn, info and
        /// verbose log nothing. For example, type "Warn" with ["disk low"] traces "Warning reported
        /// from embedded browser page: disk low". A parse failure is not caught here, and the
        /// return value is always empty.
        /// </summary>
        public String RichClientLog(String type, String argumentsJson)
        {
            
            Object obj = JSONObject.ParseAny(new System.IO.StringReader(argumentsJson));

            // Extract a message to log.
            String message = null;
            if (obj is JSONArray)
            {
                JSONArray args = obj as JSONArray;
                // When the array holds exactly one element and Get(1) returns a string, that
                // string is the whole message.
                if (args.Count == 1 && args.Get(1) is String)
                {
                    message = args.Get(1) as String;
                }
                else if(args.Count >= 1)
                {
                    Object arg0 = args.Get(1);
                    if (arg0 is JSONObject && arg0 is JSONObject)
                    {
                        JSONObject errorLocation = arg0 as JSONObject;
                        // All four location fields must be present. Otherwise message stays null
                        // and the raw JSON is logged instead.
                        if (errorLocation.Contains("message") && errorLocation.Contains("fileName") && errorLocation.Contains("lineNumber") && errorLocation.Contains("columnNumber"))
                        {
                            message = errorLocation.Get("message") + ": " + errorLocation.Get("fileName") + ":" + errorLocation.Get("lineNumber") + errorLocation.Get("columnNumber");
                            if (errorLocation.Contains("stack"))
                            {
                                // Line breaks in the page's stack text become CRLF so the stack
                                // shows line by line in the trace.
                                message = message + " Stack Trace: " + errorLocation.Get("stack").ToString().Replace("\n", "\r\n");
                            }
                        }
                    }
                }
            }

            if (message == null)
            {
                // As a fallback, log the raw JSON in argumentsJSON.
                message = argumentsJson;
            }
            switch (type.ToLower())
            {
                case ("error"):
                    RTCTrace.Msg(TraceLevel.Error, "Error reported from embedded browser page: " + message);
                    break;
                case ("warn"):
                    RTCTrace.Msg(TraceLevel.Warning, "Warning reported from embedded browser page: " + message);
                    break;
                case ("info"):
                    RTCTrace.Msg(TraceLevel.Info, "Trace information reported from embedded browser page: " + message);
                    break;
                case ("verbose"):
                    RTCTrace.Msg(TraceLevel.Verbose, "Trace information reported from embedded browser page: " + message);
                    break;
            }
            // Do not return any results
            return "";
        }
        #endregion


        /// <summary>
        /// The null check covers the case with no subscribers. Handlers run on the calling thread.
        /// </summary>
        protected void asyncCallCompleted(EventArgs e)
        {
            if (AsyncCallCompleted != null)
            {
                AsyncCallCompleted(this, e);
            }
        }

        /// <summary>
        /// Checks copyURL first, so a hook registered as "copyURL" is never reached. When a hook
        /// returns null, the reply is protoError with the parse error message. An unknown name such
        /// as "foo" gets protoError with UNKNOWN_OPERATION formatted with "foo".
        /// </summary>
        protected virtual JSONObject invokeOperation(String operationName, String requestId, String callbackMethod, Object operationArgs)
        {
            JSONObject result;
            if (COPY_URL.Equals(operationName))
            {
                CopyUrl();
                result = GetSuccessResult();
            }
            else if (Hooks.ContainsKey(operationName))
            {
                ScriptingHook hook = Hooks[operationName];
                result = hook.invokeOperation(requestId, operationArgs, callbackMethod, dispatcherObj);
                if (result == null)
                {
                    result = new JSONObject();
                    result[OUTGOING_RESULT] = RESULT_PROTOCOL_ERROR;
                    result[OUTGOING_ERROR_MESSAGE] = SCMUILibraryResources.JSON_PARSE_ERROR;
                }
            }
            else
            {
                result = new JSONObject();
                result[OUTGOING_RESULT] = RESULT_PROTOCOL_ERROR;
                result[OUTGOING_ERROR_MESSAGE] = string.Format(SCMUILibraryResources.UNKNOWN_OPERATION, operationName);
            }
            return (result);
        }

        /// <summary>
        /// Produces {"result":"succeeded","requestId":...,"return":resultObject} with line breaks
        /// removed, so the page receives it as a single line of text.
        /// </summary>
        public void invokeCallback(String requestId, string callBackMethod, JSONObject resultObject)
        {
            JSONObject result = new JSONObject();
            result[OUTGOING_RESULT] = SUCCEEDED;
            result[REQUESTID] = requestId;
            result[RETURN] = resultObject;
            StringWriter writer = new StringWriter();
            result.Serialize(writer, true);
            string jsonCall = writer.ToString();
            // Line breaks are stripped from the whole serialized text; line breaks inside string
            // values are escaped, so the values are kept intact.
            jsonCall = jsonCall.Replace("\r", "");
            jsonCall = jsonCall.Replace("\n", "");

            CallBackArg callBackArg = new CallBackArg();
            callBackArg.callBackMethod = callBackMethod;
            callBackArg.arg = jsonCall;

            asyncCallCompleted(callBackArg);
        }

        /// <summary>
        /// Subscribers receive null event args and must not read them.
        /// </summary>
        public void AddWindowScripts()
        {
            if (AddScripts != null)
            {
                AddScripts(this, null);
            }

        }

        /// <summary>
        /// Reply text for every request. Unparsable input returns protoError at once. Any exception
        /// raised while handling a parsed request becomes an exceptionError reply instead of
        /// escaping to the browser.
        /// </summary>
        public String RichClientEntryPoint(string input)
        {
            JSONObject arguments = null;
            // Stays empty when op is neither "getFunctions" nor "call", so such requests,
            // including ones with op missing, get "{}" back.
            JSONObject result = new JSONObject();
            try
            {
                arguments = JSONObject.Parse(new System.IO.StringReader(input));
            }
            catch (Exception)
            {
                result = new JSONObject();
                result[OUTGOING_RESULT] = RESULT_PROTOCOL_ERROR;
                result[OUTGOING_ERROR_MESSAGE] = SCMUILibraryResources.JSON_PARSE_ERROR;

                return SerializeJson(result);
            }
            // The as cast yields null when op is missing or not a string, and null matches neither
            // branch.
            String operationName = arguments[OPERATION] as String;
            try
            {
                if (GET_FUNCTIONS.Equals(operationName))
                {
                    result = GetFunctions();
                }
                else if (CALL.Equals(operationName))
                {
                    String functionName = arguments[NAME_ARG] as String;
                    String requestId = arguments[REQUESTID] as String;
                    String callbackMethod = arguments[CALLBACK_METHOD] as String;

                    // The args value is passed through unchanged, and each hook interprets its own
                    // shape.
                    result = invokeOperation(functionName, requestId, callbackMethod, arguments[ARGS]);
                }
                return SerializeJson(result);
            }
            // There is no graceful way to throw an exception back to the browser's caller. Instead, we return a JSON object containing the exception information which the browser can choose to throw or not.
            catch (Exception e)
            {
                return (GetExceptionResponse(e));
            }
        }



        #region Result Helpers

        /// <summary>
        /// Static so hooks can build the same minimal success reply.
        /// </summary>
        public static JSONObject GetSuccessResult()
        {
            JSONObject result = new JSONObject();
            result[OUTGOING_RESULT] = SUCCEEDED;
            return result;
        }

        /// <summary>
        /// Produces {"result":"succeeded","return":{"copyURL":"copyURL", ...}}, with one entry
        /// whose key and value are the same name for each hook, so the page can test for an
        /// operation by key.
        /// </summary>
        protected virtual JSONObject GetFunctions()
        {
            JSONObject ret = new JSONObject();
            ret[COPY_URL] = COPY_URL;
            foreach (string k in Hooks.Keys)
            {
                ret[k] = k;
            }
            JSONObject result = GetSuccessResult();
            result[RETURN] = ret;
            return result;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Unlike invokeCallback, leaves line breaks in the output.
        /// </summary>
        private string SerializeJson(JSONObject json)
        {
            StringWriter sWriter = new StringWriter();
            json.Serialize(sWriter, true);
            String output = sWriter.ToString();
            return output;
        }

        /// <summary>
        /// The stack trace goes in a one-element array under "exception". When Message is null, the
        /// exception's full type name is used as the message.
        /// </summary>
        private String GetExceptionResponse(Exception e)
        {
            JSONObject result = new JSONObject();
            JSONArray stackArray = new JSONArray();
            stackArray.Add(e.StackTrace);
            result[OUTGOING_EXCEPTION] = stackArray;
            result[OUTGOING_RESULT] = RESULT_EXCEPTION_ERROR;
            if (e.Message != null)
            {
                result[OUTGOING_ERROR_MESSAGE] = e.Message;
            }
            else
            {
                result[OUTGOING_ERROR_MESSAGE] = e.GetType().FullName;
            }
            return SerializeJson(result);
        }

        /// <summary>
        /// BeginInvoke queues the work and returns at once, so the copyURL reply is sent before the
        /// copy happens. By then the browser may be disposed, which the check inside handles. The
        /// loaded document's URL is preferred over the browser's Url.
        /// </summary>
        private void CopyUrl()
        {
            dispatcherObj.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (webBrowser != null && !webBrowser.IsDisposed)
                {
                    Uri url;
                    if (webBrowser.Document != null)
                    {
                        url = webBrowser.Document.Url;
                    }
                    else
                    {
                        url = webBrowser.Url;
                    }
                    if (url != null)
                    {
                        ClipboardUtils.CopyToClipboardAsText(url.ToString());
                    }
                }
            }
            ));
        }

        #endregion

    }
}
