/*
 * Bridges script running in an embedded WinForms WebBrowser page and the host client. The page
 * calls WIRichClientEntryPoint with a JSON string naming an op. The method routes it to a menu
 * query, a menu action, or a dirty or deleted notice, raises the matching internal event with the
 * WebBrowser as sender, and returns serialized JSON. Menu queries are synchronous:
 * GetMenuInBackground resets contributedMenu, raises MenuRequestedEvent, then blocks while it
 * polls for up to about five seconds for a handler to call SetContextMenu. RichClientOpenUrl and
 * RichClientLog are further page-callable methods, for opening URLs and for forwarding console
 * output to RTCTrace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Collections;
using System.Windows.Threading;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.web

{
    /// <summary>
    /// ComVisible exposes the public methods through COM, which the WinForms WebBrowser requires of
    /// an object that page script calls through ObjectForScripting.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class WIScriptingMediatorObject

    {
        /// <summary>
        /// Passed as the sender of every event this class raises, so handlers receive the browser
        /// rather than this mediator.
        /// </summary>
        private WebBrowser webBrowser;

        /// <summary>
        /// Backing delegates for the five internal events below; the Raise methods read them
        /// directly.
        /// </summary>
        private EventHandler<PageDirtyEventArgs> mWorkItemChanged;
        private EventHandler mWorkItemDeleted;
        private EventHandler<OpenUrlEventArgs> mOpenUrl;
        private EventHandler<MenuRequestedEventArgs> mMenuRequested;
        private EventHandler<MenuClickedEventArgs> mMenuClicked;
        /// <summary>
        /// Shared between SetContextMenu, which fills it, and the polling loop in
        /// GetMenuInBackground, which watches isMenuReceived; it is replaced with a fresh instance
        /// at the start of every menu request.
        /// </summary>
        private MenuRequestedOutput contributedMenu;
        /// <summary>
        /// Dispatcher of the constructing thread, later pumped by
        /// ThreadBlockingHiddenProgressViewer while a menu request blocks.
        /// </summary>
        private Dispatcher dispatcher;

        #region Constants

        // function names
        private const string GET_FUNCTIONS = "getFunctions";
        /// <summary>
        /// Values of the "op" field that WIRichClientEntryPoint recognises, besides getFunctions
        /// and call.
        /// </summary>
        private const string WORKITEM_CHANGED = "workitem_changed";
        private const string WORKITEM_DELETED = "workitem_deleted";
        private const string VALUE = "value";
        private const string TRUE = "true";
        private const string OPERATION = "op";
        private const string CALL = "call";
        private const string NAME_ARG = "name";
        private const string ARGS = "args";

        // keys
        private const string INVOKE_LINK_ACTION = "invokeLinkAction";
        /// <summary>
        /// These names are both advertised by GetFunctions and matched against the "name" field of
        /// a call op; WORKITEM_HEADER_MENUITEMS is also reused as menuContextName for header menu
        /// requests and clicks.
        /// </summary>
        private const string LINK_MENUITEMS = "linkMenuItems";

        private const string INVOKE_WORKITEM_HEADER_ACTION = "invokeWorkItemHeaderAction";
        private const string WORKITEM_HEADER_MENUITEMS = "workitemHeaderMenuItems";
        private const string HEADER_MENU = "headerMenu";

        /// <summary>
        /// Every successful reply carries "result":"succeeded"; menu queries and getFunctions add
        /// their payload under "return".
        /// </summary>
        private const string OUTGOING_RESULT = "result";
        private const string SUCCEEDED = "succeeded";
        private const string RETURN = "return";


        #endregion

        #region Public Methods
        /// <summary>
        /// Lock-free subscription, used in the same form by all five events: read the current
        /// delegate, build the combined one, and publish it only if the field is unchanged.
        /// </summary>
        internal event EventHandler<PageDirtyEventArgs> WorkItemChanged
        {
            add
            {
                EventHandler<PageDirtyEventArgs> initialHandler = mWorkItemChanged;
                EventHandler<PageDirtyEventArgs> newHandler;
                // CompareExchange returns the value it found; if another thread swapped the field
                // between the read and the exchange, the loop retries with that newer delegate, so
                // no concurrent add or remove is lost.
                do
                {
                    newHandler = initialHandler;
                    EventHandler<PageDirtyEventArgs> newValue = (EventHandler<PageDirtyEventArgs>)Delegate.Combine(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mWorkItemChanged, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }

            remove
            {
                EventHandler<PageDirtyEventArgs> initialHandler = mWorkItemChanged;
                EventHandler<PageDirtyEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<PageDirtyEventArgs> newValue = (EventHandler<PageDirtyEventArgs>)Delegate.Remove(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mWorkItemChanged, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }
        }

        internal event EventHandler WorkItemDeleted
        {
            add
            {
                EventHandler initialHandler = mWorkItemDeleted;
                EventHandler newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler newValue = (EventHandler)Delegate.Combine(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mWorkItemDeleted, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }

            remove
            {
                EventHandler initialHandler = mWorkItemDeleted;
                EventHandler newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler newValue = (EventHandler)Delegate.Remove(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mWorkItemDeleted, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }
        }
        
        internal event EventHandler<OpenUrlEventArgs> OpenUrl
        {
            add
            {
                EventHandler<OpenUrlEventArgs> initialHandler = mOpenUrl;
                EventHandler<OpenUrlEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<OpenUrlEventArgs> newValue = (EventHandler<OpenUrlEventArgs>)Delegate.Combine(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mOpenUrl, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }

            remove
            {
                EventHandler<OpenUrlEventArgs> initialHandler = mOpenUrl;
                EventHandler<OpenUrlEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<OpenUrlEventArgs> newValue = (EventHandler<OpenUrlEventArgs>)Delegate.Remove(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mOpenUrl, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }
        }

        internal event EventHandler<MenuRequestedEventArgs> MenuRequestedEvent
        {
            add
            {
                EventHandler<MenuRequestedEventArgs> initialHandler = mMenuRequested;
                EventHandler<MenuRequestedEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<MenuRequestedEventArgs> newValue = (EventHandler<MenuRequestedEventArgs>)Delegate.Combine(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mMenuRequested, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }
            remove
            {
                EventHandler<MenuRequestedEventArgs> initialHandler = mMenuRequested;
                EventHandler<MenuRequestedEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<MenuRequestedEventArgs> newValue = (EventHandler<MenuRequestedEventArgs>)Delegate.Remove(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mMenuRequested, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }
        }

        internal event EventHandler<MenuClickedEventArgs> MenuClickedEvent
        {
            add
            {
                EventHandler<MenuClickedEventArgs> initialHandler = mMenuClicked;
                EventHandler<MenuClickedEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<MenuClickedEventArgs> newValue = (EventHandler<MenuClickedEventArgs>)Delegate.Combine(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mMenuClicked, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }

            remove
            {
                EventHandler<MenuClickedEventArgs> initialHandler = mMenuClicked;
                EventHandler<MenuClickedEventArgs> newHandler;
                do
                {
                    newHandler = initialHandler;
                    EventHandler<MenuClickedEventArgs> newValue = (EventHandler<MenuClickedEventArgs>)Delegate.Remove(newHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref mMenuClicked, newValue, newHandler);
                }
                while (initialHandler != newHandler);
            }

        }

        /// <summary>
        /// Must run on the UI thread whose dispatcher should keep pumping during blocking menu
        /// requests, because Dispatcher.CurrentDispatcher binds to the calling thread.
        /// </summary>
        public WIScriptingMediatorObject(WebBrowser webBrowser)
        {
            this.webBrowser = webBrowser;
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /*
         * Call back from welcome page to rich client. 
         * args are dynamic type data.  the method casts then as neccessary
         */
        public string WIRichClientEntryPoint(string input)
        {
            // The input is a JSON object such as {"op":"call","name":"linkMenuItems","args":[...]}
            // or {"op":"workitem_changed","value":"true"}.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,"WIRichClientEntryPoint: " + input);
            JSONObject data = null;
            // Starts as an empty object, so an unparseable input, an unknown op, an unknown call
            // name, or an exception inside a handler produces a reply with no "result" key.
            JSONObject resultObject = new JSONObject();
            try
            {
                // A parse failure is only traced; data stays null, op becomes null, and no branch
                // below matches.
                data = JSONObject.Parse(new StringReader(input));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,"WIRichClientEntryPoint: Failed to parse json -  " + e);
            }

            string op = data != null ? data[OPERATION] as string : null;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIRichClientEntryPoint: Operation: " + op);
            try
            {
                if (GET_FUNCTIONS.Equals(op))
                {
                    resultObject = GetFunctions();
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIRichClientEntryPoint: GetFunctions called. Returning value: " + resultObject);
                }
                else if (CALL.Equals(op))
                {
                    // Each call branch reads the "args" array and passes it on; each handler reads
                    // only its first element.
                    String funcName = data[NAME_ARG] as string;
                    if (WORKITEM_HEADER_MENUITEMS.Equals(funcName))
                    {
                        JSONArray args = data[ARGS] as JSONArray;
                        resultObject = GetWIHeaderMenuItems(args);
                    }
                    else if (LINK_MENUITEMS.Equals(funcName))
                    {
                        JSONArray args = data[ARGS] as JSONArray;
                        resultObject = GetLinkMenuItems(args);
                    }
                    else if (INVOKE_LINK_ACTION.Equals(funcName))
                    {
                        JSONArray args = data[ARGS] as JSONArray;
                        resultObject = HandleLinkAction(args);
                    }
                    else if (INVOKE_WORKITEM_HEADER_ACTION.Equals(funcName))
                    {
                        JSONArray args = data[ARGS] as JSONArray;
                        resultObject = HandleWorkItemHeaderAction(args);
                    }
                }

                // Handled as separate ifs after the call chain; since op equals at most one
                // constant, only one branch ever runs.
                if (WORKITEM_CHANGED.Equals(op))
                {
                    String isDirty = data[VALUE] as String;
                    // Only the exact string "true" marks the work item dirty; a missing value or
                    // any other text raises the event with false.
                    RaiseWorkItemChangedEvent(TRUE.Equals(isDirty));
                    resultObject = GetSuccessResult();
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIRichClientEntryPoint: WorkItem Dirty bit has been set to : " + TRUE.Equals(isDirty));
                }

                // The value and currentId fields are read here, but the deleted event carries no
                // data.
                if (WORKITEM_DELETED.Equals(op))
                {
                    String isDirty = data[VALUE] as String;
                    String oldId = data["currentId"] as String;
                    RaiseWorkItemDeletedEvent();
                    resultObject = GetSuccessResult();
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIRichClientEntryPoint: WorkItem Dirty bit has been set to : " + TRUE.Equals(isDirty));
                }

            }
            catch (Exception e)
            {
                // Handler exceptions end up here, including those from events raised through
                // DynamicInvoke; the reply is then whatever resultObject held before the failure.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "WIRichClientEntryPoint: An error occurred handling call back from web ui to rich client: " + e);
            }
            return SerializeJson(resultObject);
        }


        #region Context Menu Support

        /// <summary>
        /// API to update the Link Context menu
        /// </summary>
        /// <param name="menuItems"></param>
        internal void SetContextMenu(List<MenuItem> menuItems)
        {
            // Creates the holder when no request has run yet; during a request it fills the
            // instance that GetMenuInBackground just reset.
            if (this.contributedMenu == null)
            {
                this.contributedMenu = new MenuRequestedOutput();
            }

            this.contributedMenu.contributeMenu = menuItems;
            // Setting this flag is what ends the polling loop in GetMenuInBackground early.
            this.contributedMenu.isMenuReceived = true;
        }

        /// <summary>
        /// The first argument is expected to be an object with an "id"; if it is not an object, no
        /// event is raised, but success is still returned.
        /// </summary>
        private JSONObject HandleWorkItemHeaderAction(JSONArray args)
        {
            JSONObject action = args[0] as JSONObject;
            if (action != null)
            {
                string actionId = action["id"] as String;
                var actionInput = new MenuClickedActionInput 
                { 
                    contextValue = null, 
                    id = actionId,
                    menuContextName = WORKITEM_HEADER_MENUITEMS 
                };
                RaiseMenuClickedEvent(actionInput);
            }
            return GetSuccessResult();
        }

        /// <summary>
        /// Turns a link menu click into a MenuClickedEvent whose context name is "link" and which
        /// carries the link's contextValue, the item id, and the selected items.
        /// </summary>
        private JSONObject HandleLinkAction(JSONArray args)
        {
            JSONObject menuItem = args[0] as JSONObject;
            if (menuItem != null)
            {
                string contextValue = menuItem["contextValue"] as string;
                string actionId = menuItem["id"] as string;

                var actionInput = new MenuClickedActionInput { menuContextName = "link", contextValue = contextValue, id = actionId };
                List<string> selectedItems = new List<string>();
                // selectedItems must be an array of strings; a missing array or a non-string entry
                // throws, and the entry point's catch then returns an empty reply.
                foreach (string item in menuItem["selectedItems"] as JSONArray)
                {
                    selectedItems.Add(item);
                }
                actionInput.selectedItems = selectedItems;

                RaiseMenuClickedEvent(actionInput);
            }


            return GetSuccessResult();
        }

        /// <summary>
        /// Example: args [{"contextValue":"u","selectedItems":["a","b"]}] produces a request with
        /// context "link", value "u" and two selected items, and the reply
        /// {"result":"succeeded","return":[menu items]}.
        /// </summary>
        private JSONObject GetLinkMenuItems(JSONArray args)
        {
            JSONObject menuItem = args[0] as JSONObject;
            var requestParms = new MenuRequestedInput() { menuContextName = "link", contextValue = menuItem["contextValue"] as string };

            List<string> selectedItems = new List<string>();
            foreach (string item in menuItem["selectedItems"] as JSONArray)
            {
                selectedItems.Add(item);
            }
            requestParms.selectedItems = selectedItems;

            JSONObject result = GetSuccessResult();
            List<MenuItem> menu = GetMenuInBackground(requestParms);
            JSONArray jArray = convertMenuItemsToJson(menu);
            result[RETURN] = jArray;
            return result;
        }

        /// <summary>
        /// The header menu needs no context, so args is not read.
        /// </summary>
        private JSONObject GetWIHeaderMenuItems(JSONArray args)
        {
            var requestParms = new MenuRequestedInput() { menuContextName = WORKITEM_HEADER_MENUITEMS };

            JSONObject result = GetSuccessResult();
            List<MenuItem> menu = GetMenuInBackground(requestParms);
            JSONArray jArray = convertMenuItemsToJson(menu);
            result[RETURN] = jArray;
            return result;
        }

        /// <summary>
        /// Runs a synchronous handshake. It resets contributedMenu, raises MenuRequestedEvent, and
        /// blocks in OperationRunner while a task polls for the contributed menu. It always returns
        /// a list, which is empty on timeout, error or cancellation.
        /// </summary>
        private List<MenuItem> GetMenuInBackground(MenuRequestedInput input)
        {
            // Default result, kept when nothing is contributed, so callers can convert it without
            // a null check.
            List<MenuItem> menu = new List<MenuItem>(0);
            try
            {
                // ThreadBlockingHiddenProgressViewer will block this thread till the menuRunTask has finished executing.  This ensures result is available for further processing
                OperationRunner<MenuRequestedInput, List<MenuItem>> menuRunTask =
                    new OperationRunner<MenuRequestedInput, List<MenuItem>>(new ThreadBlockingHiddenProgressViewer(dispatcher));
                // With IsBlocking set, Run is expected to keep this thread in
                // ThreadBlockingHiddenProgressViewer.Show until the viewer's Finish is called, so
                // the completion callback below has run before the method returns.
                menuRunTask.IsBlocking = true;

                // Reset to initial state before the request, so a menu handed back while the event
                // is raised is kept.
                this.contributedMenu = new MenuRequestedOutput();

                //This call is required to update WIScriptingMediatorObject.contributedMenu object via RaiseMenuRequestedEvent. The context menu from IDE is received in
                //conjunction with RaiseMenuRequestedEvent event.
                RaiseMenuRequestedEvent(input);

                // Polls every 50 ms while count goes from 1 to 99, for at most 99 sleeps, about
                // 4.95 seconds.
                menuRunTask.Run((requestMenuParms, monitor) =>
                {
                    int count = 1;
                    while (!this.contributedMenu.isMenuReceived && count < 100)
                    {
                        count++;
                        Thread.Sleep(50);
                    }
                    // A timeout yields null, which the completion callback treats like no
                    // contribution.
                    return this.contributedMenu.isMenuReceived ? this.contributedMenu.contributeMenu : null;
                },
                input,
                (requestMenuParms, output, isCancelled, error) =>
                {
                    // Errors and cancellation are only traced; menu keeps its empty default unless
                    // output was also set.
                    if (error != null || isCancelled)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Exception occurred while fetching contributed menu: " + error);
                    }

                    if (output != null)
                    {
                        // Assigns the captured local, which the method returns once the blocking
                        // Run completes.
                        menu = output;
                    }
                });
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "GetMenuInBackground failed: " + e);
            }
            return menu;
        }

        /// <summary>
        /// Each MenuItem becomes an object with the keys id, name, iconurl and state; an empty list
        /// gives an empty array.
        /// </summary>
        private JSONArray convertMenuItemsToJson(List<MenuItem> menuItems)
        {
            JSONArray jsonArray = new JSONArray();
            foreach (MenuItem item in menuItems)
            {
                JSONObject jsonMenuitem = new JSONObject();
                jsonMenuitem["id"] = item.id;
                jsonMenuitem[NAME_ARG] = item.name;
                jsonMenuitem["iconurl"] = item.iconurl;
                jsonMenuitem["state"] = item.state;
                jsonArray.Add(jsonMenuitem);
            }
            return jsonArray;
        }

        #endregion

        #region RichClient API

        /// <summary>
        /// Page-callable; a null url is ignored, and handler exceptions propagate to the script
        /// caller because there is no catch on this path.
        /// </summary>
        public void RichClientOpenUrl(string url)
        {
            RaiseOpenUrlEvent(url);
        }

        public void HandleSaveEvent()
        {
        }
        #endregion
        #endregion

        #region private methods

        /// <summary>
        /// The sender passed to handlers is the WebBrowser, and the argument wraps the url.
        /// </summary>
        private void RaiseOpenUrlEvent(String url)
        {
            if (url != null && mOpenUrl != null)
            {
                // Iterating a snapshot of the invocation list lets each handler be invoked
                // individually; this matches the caught per-handler loop used for the menu events.
                Delegate[] delegates = mOpenUrl.GetInvocationList();
                foreach (var item in delegates)
                {
                    // DynamicInvoke wraps any handler exception in a TargetInvocationException,
                    // and an uncaught one stops the remaining handlers.
                    item.DynamicInvoke(webBrowser, new OpenUrlEventArgs(url));
                }
            }
        }

        private void RaiseWorkItemChangedEvent(Boolean isDirty)
        {
            if (mWorkItemChanged != null)
            {
                Delegate[] delegates = mWorkItemChanged.GetInvocationList();
                foreach (var item in delegates)
                {
                    // Each handler receives a fresh PageDirtyEventArgs carrying the same flag.
                    item.DynamicInvoke(webBrowser, new PageDirtyEventArgs(isDirty));
                }
            }
        }

        private void RaiseWorkItemDeletedEvent()
        {
            if (mWorkItemDeleted != null)
            {
                Delegate[] delegates = mWorkItemDeleted.GetInvocationList();
                foreach (var item in delegates)
                {
                    item.DynamicInvoke(webBrowser, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Exceptions are caught per handler, so one failing subscriber is traced and the rest
        /// still run and can still call SetContextMenu.
        /// </summary>
        private void RaiseMenuRequestedEvent(MenuRequestedInput input)
        {
            if (mMenuRequested != null)
            {
                Delegate[] delegates = mMenuRequested.GetInvocationList();
                foreach (var item in delegates)
                {
                    try
                    {
                        item.DynamicInvoke(webBrowser, new MenuRequestedEventArgs(input));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to raise event for requesting context menus: " + e);
                    }
                }
            }
        }

        /// <summary>
        /// The same per-handler isolation as for menu requests; the trace includes the clicked
        /// action id.
        /// </summary>
        private void RaiseMenuClickedEvent(MenuClickedActionInput input)
        {
            if (mMenuClicked != null)
            {
                Delegate[] delegates = mMenuClicked.GetInvocationList();
                foreach (var item in delegates)
                {
                    try
                    {
                        item.DynamicInvoke(webBrowser, new MenuClickedEventArgs(input));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to raise menu click event for action Id " + input.id + ": " + e);
                    }
                }
            }
        }

        //pre-prepared object for  RTC client to send back int the WIRichClientEntryPoint.  in many case we could reuse.
        private JSONObject GetFunctions()
        {
            // Reply shape:
            // {"result":"succeeded","return":{"invokeLinkAction":"invokeLinkAction",...}}, one
            // entry for each of the four function names, each mapped to itself.
            JSONObject resultObject = GetSuccessResult();
            JSONObject innerMostObject = new JSONObject();

            innerMostObject[INVOKE_LINK_ACTION] = INVOKE_LINK_ACTION;
            innerMostObject[LINK_MENUITEMS] = LINK_MENUITEMS;

            innerMostObject[INVOKE_WORKITEM_HEADER_ACTION] = INVOKE_WORKITEM_HEADER_ACTION;
            innerMostObject[WORKITEM_HEADER_MENUITEMS] = WORKITEM_HEADER_MENUITEMS;

            resultObject[RETURN] = innerMostObject;
            return resultObject;
        }

        //pre-prepared object for  RTC client to send back int the WIRichClientEntryPoint.  in many case we could reuse.
        private JSONObject GetSuccessResult()
        {
            // Returns a new object on every call, so callers can add "return" without affecting
            // other replies.
            JSONObject returnObject = new JSONObject();
            returnObject[OUTGOING_RESULT] = SUCCEEDED;
            return returnObject;
        }


        /// <summary>
        /// Every reply of WIRichClientEntryPoint passes through here to return as a string.
        /// </summary>
        private string SerializeJson(JSONObject json)
        {
            StringWriter writer = new StringWriter();
            json.Serialize(writer, true);
            String result = writer.ToString();
            return result;
        }

        /// <summary>
        /// Page-callable console bridge. It extracts a readable message from the logged arguments
        /// and writes it to RTCTrace at a level chosen by type. The argumentsJson input is parsed
        /// without a catch, so malformed JSON throws back to the caller.
        /// </summary>
        public String RichClientLog(string type, string argumentsJson)
        {
            object arguments = JSONObject.ParseAny(new StringReader(argumentsJson));
            string message = null;
            // console.log(message) will send arguments array containing just the string message
            if (arguments is JSONArray)
            {
                JSONArray arr = arguments as JSONArray;
                // The plain case: an array with one entry where Get(1) yields a string, which is
                // then used as the message.
                if (arr.Count == 1 && arr.Get(1) is string)
                {
                    message = arr.Get(1) as string;
                }
                // Firefox sends a javascript error object instead of the string message
                else if (arr.Count >= 1)
                {
                    object errorObj = arr.Get(1);
                    if (errorObj is JSONObject && errorObj is JSONObject)
                    {
                        JSONObject jsonObj = errorObj as JSONObject;
                        // All four fields must be present, or the object falls through to the
                        // raw-JSON fallback.
                        if (jsonObj.Contains("message") && jsonObj.Contains("fileName") && jsonObj.Contains("lineNumber") && jsonObj.Contains("columnNumber"))
                        {
                            // Example: message "x is undefined", fileName "a.js", lineNumber 3,
                            // columnNumber 5 gives "x is undefined: a.js:3:5".
                            message = jsonObj.Get("message") + ": " + jsonObj.Get("fileName") + ":" + jsonObj.Get("lineNumber") + ":" + jsonObj.Get("columnNumber");
                            if (jsonObj.Contains("stack"))
                            {
                                // The stack's \n line endings become \r\n so the trace shows them
                                // as separate lines.
                                message += " Stack Trace: " + jsonObj.Get("stack").ToString().Replace("\n", "\r\n");
                            }
                        }
                    }
                }
            }
            // If we didn't parse it out then return the raw json
            if (message == null)
            {
                // Any argument shape not recognised above is logged as the original JSON text.
                message = argumentsJson;
            }

            // Matching ignores case; any other type value logs nothing, and a null type throws.
            switch (type.ToLower())
            {
                case "error":
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error reported from embedded browser page: " + message);
                    break;
                case "warn":
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Warning reported from embedded browser page: " + message);
                    break;
                case "info":
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Trace information reported from embedded browser page: " + message);
                    break;
                case "verbose":
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Trace information reported from embedded browser page: " + message);
                    break;
            }
            // Always returns an empty string to the script caller.
            return "";
        }
        #endregion 

        #region Event Arguments

        // PageDirtyEventArgs is an event argument class for PageDirty events
        internal class PageDirtyEventArgs : EventArgs
        {
            /// <summary>
            /// The flag from the page's workitem_changed value: true only when the page sent
            /// "true".
            /// </summary>
            public Boolean IsDirty { get; private set; }
            public PageDirtyEventArgs(Boolean isDirty)
            {
                this.IsDirty = isDirty;
            }
        }

        // MenuRequestedEventArgs is an event argument class for MenuRequested events
        internal class MenuRequestedEventArgs : EventArgs
        {
            /// <summary>
            /// The request the handlers should build a menu for; they answer through
            /// SetContextMenu.
            /// </summary>
            public MenuRequestedInput Input { get; private set; }
            public MenuRequestedEventArgs(MenuRequestedInput input)
            {
                this.Input = input;
            }
        }

        // OpenUrlEventArgs is an event argument class for OpenUrl events
        internal class OpenUrlEventArgs : EventArgs
        {
            public string Url { get; private set; }
            public OpenUrlEventArgs(string url)
            {
                this.Url = url;
            }
        }

        // MenuClickedEventArgs is an event argument class for MenuClicked events
        internal class MenuClickedEventArgs : EventArgs
        {
            /// <summary>
            /// Carries the clicked item's id, its menu context name, and for link menus the context
            /// value and selection.
            /// </summary>
            public MenuClickedActionInput Input { get; private set; }
            public MenuClickedEventArgs(MenuClickedActionInput input)
            {
                this.Input = input;
            }
        }

        //classes for handling contributed menu items
        internal class MenuItem
        {
            /// <summary>
            /// The fields are copied as-is into the JSON menu items sent back to the page.
            /// </summary>
            public String id;
            public String name;
            public String iconurl;
            public String state;
        }

        internal class MenuRequestedInput
        {
            public String menuContextName;    // {Enum: Name of API that requested to create menu. Valid values: workitemHeaderMenuItems, link}
            public String contextValue;      // uri to the target resource that is going to be operated on
            public List<String> selectedItems;        // List of resources currently selected		

        }

        internal class MenuRequestedOutput
        {
            /// <summary>
            /// Starts false, so a freshly reset holder counts as "no menu yet" for the polling
            /// loop.
            /// </summary>
            public bool isMenuReceived = false;
            public List<MenuItem> contributeMenu;
        }

        internal class MenuClickedActionInput
        {
            public String id; // Id of the menu item selected
            public String menuContextName;    // {Enum: Name of API that requested to create menu. Valid values: workitemHeaderMenuItems, link}
            public String contextValue;      // uri to the target resource that is going to be operated on
            public List<String> selectedItems;        // List of resources currently selected		
        }

        /// <summary>
        /// Values a handler can put in MenuItem.state; they are passed through to the page
        /// unchanged.
        /// </summary>
        internal static class MenuItemStates
        {
            public const String StateEnabled = "enabled";
            public const String StateDisabled = "disabled";
            public const String StateSeparator = "separator";
        }
               
        /// <summary>
        /// Used to ensure that menu contribution has been done before controlling passes back to Javascript.  Keeps this thread blocked till
        /// callback thread is done populating the context menu.
        /// </summary>
        internal class ThreadBlockingHiddenProgressViewer : IProgressViewer
        {
            private Dispatcher dispatcher;
            /// <summary>
            /// Set only by Finish; it is what ends the wait loop in Show.
            /// </summary>
            private Boolean finished;

            public ThreadBlockingHiddenProgressViewer(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
                this.finished = false;
            }
            /// <summary>
            /// With blocking false, returns at once; with blocking true, spins until Finish,
            /// pumping the captured dispatcher on every pass.
            /// </summary>
            public void Show(bool blocking, EventHandler cancelHandler)
            {
                if (blocking)
                {
                    while (!finished)
                    {
                        //Do an empty task that completes very quickly so we're sure this dispatcher object is available for use by another thread
                        this.dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
                    }
                }
            }

            public void Start()
            {
            }

            public void ProgressChanged(double progressPercentage, string task, string subTask)
            {
            }

            /// <summary>
            /// The cancelled flag is ignored; finishing and cancelling both release Show.
            /// </summary>
            public void Finish(bool cancelled)
            {
                finished = true;
            }

            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
                // Writes the message, a newline and the exception to trace at Warning level; no
                // dialog is shown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, exceptionMessage + "\n" + e);
            }
        }
        #endregion
    }
}
