/*
 * Hosts the web work item editor inside a WinForms browser form and connects the page's scripts to
 * the rich client host. Init sets a scripting mediator as the page's external object and
 * subscribes to its change, delete, menu and open-URL events; each handler turns the event into a
 * message for the base form's methods. After a view or new-item page loads, PostLoad injects a
 * script that creates one page-side editor object, which reports changes and deletes back through
 * the mediator and serves later save and refresh calls. Navigation overrides decide which page
 * moves are allowed, rewritten or cancelled, using the work item id kept by
 * PreserveArtifactIdentifier.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using com.ibm.team.repository.service;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.json;
using com.ibm.team.process.ui.web;

using com.ibm.team.foundation.service.jsondeserializer;



using com.ibm.team.process.ui.web.data;

namespace com.ibm.team.workitem.ui.web
{
    public class WorkItemBrowserForm : WinFormsBrowserForm
    {
        private const String PACK_NAME = "pack://application:,,,/";
        private const string COMPONENT_RESOURCE_PATH = ";component/web/";

        // The Pack Path maps to the internal Location of the DLL. This path is used to reference the CSS File it contains.
        private static readonly string ASSEMBLY_PATH = "WorkItemUI";
        private static readonly string PACK_PATH_PREFIX = ( PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH );
        private const string CssFileName = "Styles_VS.css";

        /// <summary>
        /// Created in Init, so every handler and every menu or save step below needs Init to have
        /// run first.
        /// </summary>
        WIScriptingMediatorObject scriptingHelper;

        /// <summary>
        /// Set only through PreserveArtifactIdentifier with the "id" value;
        /// IsInternalCommentNavigation matches comment links against it and treats every link as
        /// external while it is still null.
        /// </summary>
        string workItemId;
        string workitemItemId;

        private const String SEPARATOR = "separator";

        private const String SPAN = "Span";
        private const String CLASS = "className";
        private const String TITLETEXT = "TitleText";

        /// <summary>
        /// Number of characters GetWITitle copies after the first OPEN_TAG in the title text.
        /// </summary>
        private const Int32 TIMESTAMP_LEN = 8;
        private const char OPEN_TAG = '<';

        public WorkItemBrowserForm()
            : base()
        {
            RTCTrace.Msg(TraceLevel.Info, "Creating WorkItem WebForm");
        }

        public override void Init(String parentProcessId, String pipeKey)
        {
            RTCTrace.Msg(TraceLevel.Info, "Initializing WorkItem WebForm");

            base.Init(parentProcessId, pipeKey);

            // The mediator becomes the page's window.external object, so calls such as
            // window.external.RichClientLog in the post-load script reach it; the handlers below
            // then forward what it raises.
            scriptingHelper = new WIScriptingMediatorObject(WebBrowser);
            WebBrowser.ObjectForScripting = scriptingHelper;
            scriptingHelper.WorkItemChanged += new EventHandler<WIScriptingMediatorObject.PageDirtyEventArgs>(WorkItemChangedHandler);
            scriptingHelper.WorkItemDeleted += new EventHandler(WorkItemDeletedHandler);
            scriptingHelper.MenuRequestedEvent += new EventHandler<WIScriptingMediatorObject.MenuRequestedEventArgs>(MenuRequestedHandler);
            scriptingHelper.MenuClickedEvent += new EventHandler<WIScriptingMediatorObject.MenuClickedEventArgs>(MenuClickedHandler);
            scriptingHelper.OpenUrl += new EventHandler<WIScriptingMediatorObject.OpenUrlEventArgs>(scriptingHelper_OpenUrl);

        }

        void scriptingHelper_OpenUrl(object sender, WIScriptingMediatorObject.OpenUrlEventArgs e)
        {
            string repoURL = GetRepoURL(localUrl);
            var newUrl = e.Url;
            // A page-relative link such as "../../resource/x" becomes the repository URL followed
            // by "resource/x"; Replace rewrites every occurrence, not just the leading one.
            if (newUrl.StartsWith("../../"))
            {
                newUrl = newUrl.Replace("../../", repoURL);
            }
            HandleUrlClick(repoURL, newUrl, false, false, String.Empty);
        }

        protected override void PostLoad()
        {
            // Both checks read the fragment of the current URL, so a new item counts as a view
            // page for the script injection below.
            bool isNewWI = WebBrowser.Url.ToString().Contains("#action=com.ibm.team.workitem.newWorkItem");
            if (WebBrowser.Url.ToString().Contains("#action=com.ibm.team.workitem.viewWorkItem") || isNewWI)
            {
                // There are no Subscription event against a fresh creation/template WI instance.
                // This event forces the editor to check isChanged flag, which will be dirty and handed over the pipe
                AddWindowScript(GetPostLoadScript());
            }

            // Only new items read the title here; view pages rely on the events wired by the
            // injected script.
            if(isNewWI)
            {
                // 305234-> title not sent to client.
                GetWITitle();           
            }
        }

        private string GetRaiseWIContextMenuChanged()
        {
            string script = @"
                function raiseWorkItemContextMenuChanged(obj)
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/team/workitem/web/editor/workitemheadermenu/change', obj);
                }
            ";
            return script;
        }


        protected void GetWITitle()
        {
            HtmlElementCollection spans = WebBrowser.Document.GetElementsByTagName(SPAN);
            foreach (HtmlElement span in spans)
            {
                string className = span.GetAttribute(CLASS);
                if (!String.IsNullOrEmpty(className) && className.Equals(TITLETEXT))
                {
                    // IndexOf gives -1 when there is no bracket, so the +1 yields 0 and the check
                    // below skips it; with the bracket at index 7, copying starts at index 8 and
                    // takes 8 characters.
                    int startPosition = span.InnerText.IndexOf(OPEN_TAG) + 1;
                    if (startPosition > 0)
                    {
                        string timestamp = span.InnerText.Substring(startPosition, TIMESTAMP_LEN);
                        if (!String.IsNullOrEmpty(timestamp))
                        {
                            UpdateTitleTimestamp(timestamp);
                        }
                    }

                    // Stops at the first span with the title class, whether or not a timestamp was
                    // found in it.
                    return;
                }
            }
        }

        protected override HtmlElement FindSaveButton()
        {
            HtmlElementCollection buttons = WebBrowser.Document.GetElementsByTagName("button");
            foreach (HtmlElement button in buttons)
            {
                // Matches on the raw markup, so the first button whose HTML contains the marker is
                // used; null means the page shows no save button yet.
                if (button != null && button.OuterHtml.Contains("work-item-save"))
                {
                    return button;
                }
            }

            return null;
        }

        /// <summary>
        /// Leaving the body empty means no menu is built from the DOM element here; menus for this
        /// page come through the mediator's MenuRequestedEvent instead.
        /// </summary>
        protected override void CreateContextMenuOnDomElement(Object domElement)
        {
            // NOTE: We need to swallow the event otherwise we crash. Eating the event actually works to our benefit
        }

        protected override bool ShouldInsertRichClientParameterInUri(String uri)
        {
            // Content-only views, change set pages and blank pages keep their URI unchanged; any
            // other URI may get the rich client parameter.
            return !uri.Contains("layout=contentOnly") && !uri.Contains("#action=com.ibm.team.scm.viewChangeSet") && !uri.Contains("com.ibm.team.scm.ChangeSet") &&
                !uri.Contains("about:blank");
        }

        protected override String GetActionHint(String currentUri, String navigatingUri, String actionElementId)
        {
            // Moving from a new item page to its view page with no clicked action element is the
            // step after a save, so the base form is told it was a save; this matches the case
            // ShouldCancelNavigation lets through.
            if (currentUri != null && navigatingUri != null && currentUri.Contains("com.ibm.team.workitem.newWorkItem") &&
                navigatingUri.Contains("com.ibm.team.workitem.viewWorkItem") && actionElementId == null) {
                return "save";
            }

            return String.Empty;
        }

        protected override bool ShouldCancelNavigation(String currentUri, String navigatingUri, String actionElementId, HtmlElement activeElement)
        {
            // Each branch tests fixed markers in the two URIs; any pair that no branch accepts,
            // including null URIs, falls to the final return and the navigation is cancelled.
            if (currentUri != null && navigatingUri != null)
            {
                if (currentUri.Contains("com.ibm.team.workitem.newWorkItem") && navigatingUri.Contains("com.ibm.team.workitem.viewWorkItem"))
                {
                    if (actionElementId == null)
                    {
                        // Do not filter. Natural events will follow the navigation
                        return false;
                    }
                    else
                    {
                        // Filter
                        return true;
                    }
                }
                else if (currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && navigatingUri.Contains("com.ibm.team.workitem.newWorkItem"))
                {
                    // This is caused by new subscription events updates being fired from the WIUI and tearing down the page
                    // Even though we have no interest in proceeding, the internal RC script will run and will throw script errors
                    if (activeElement != null && activeElement.InnerHtml != null)
                    {
                        // Protection from elements missing in script hooks
                        return true;
                    }
                    else
                    {
                        // We are generating null events against numerous elements. It just isn't worth the exercise to reconcile all events
                        // Thus, protect against the repository's internal scripting only. Those are the callers
                        // That will createthe illusion of false script errors
                        return false;
                    }
                }
                else if (navigatingUri.Contains("com.ibm.team.workitem.WIPicker") ||
                         navigatingUri.Contains("com.ibm.team.workitem.WICreationDialog"))
                {
                    // Do not filter. Natural events will follow the navigation
                    return false;
                }
                else if(currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && navigatingUri.Contains("#action=jazz.viewPage&id=com.ibm.team.workitem"))
                {
                    // Do not filter. Contributed Secondary Page will be served
                    return false;
                }
            }

            // Default is to cancel, so a new page kind must get its own branch above or it will
            // never load.
            return true;
        }

        protected override bool PassLinkThroughCustomHandlers(String currentUrl, String navigatingToUrl, WebBrowserNavigatingEventArgs e)
        {
            bool handled = false;
            
            // The comment check runs before the cancel check, so a comment link is never treated
            // as closing a new work item.
            if (IsInternalCommentNavigation(navigatingToUrl))
            {
                // This link needs to be handled locally inside the browser control as Comments are not displayed as a separate item
                HandleCommentNavigationLink(navigatingToUrl, e);

                handled = true;
            }
            else if (IsCancelOnNewWorkItem(currentUrl, navigatingToUrl))
            {
                e.Cancel = true;
                // The navigation is cancelled before the form is closed, so the browser does not
                // start loading the page being left.
                HandleClose();
                handled = true;
            }

            // True tells the caller this class already dealt with the link and no other handling
            // should run.
            return handled;
        }

        private void HandleCommentNavigationLink(string navigatingUrl, WebBrowserNavigatingEventArgs e)
        {
            // A link that already has the layout goes through untouched; otherwise it is cancelled
            // and sent again with layout=contentOnly, which passes this check on the second pass
            // and so loops only once.
            if (!navigatingUrl.Contains("layout=contentOnly"))
            {
                // We need to inject the 'contentOnly' argument for these links as there is no self
                // contained comment link that makes this view
                var builder = new UriBuilder(navigatingUrl);
                // Parsing and writing back the query keeps the other parameters and only adds or
                // replaces the layout one.
                var items = System.Web.HttpUtility.ParseQueryString(builder.Query);
                items["layout"] = "contentOnly";
                builder.Query = items.ToString();

                e.Cancel = true;
                WebBrowser.Navigate(builder.Uri, e.TargetFrameName);
            }

            return;
        }

        private bool IsCancelOnNewWorkItem(string existingUrl, string navigatingUrl)
        {
            // Leaving a new, unsaved item for a contributed secondary page is taken as cancelling
            // the new item.
            if (existingUrl.Contains("com.ibm.team.workitem.newWorkItem") && 
                navigatingUrl.Contains("#action=jazz.viewPage&id=com.ibm.team.workitem"))
            {
                return true;
            }

            return false;
        }

        private bool IsInternalCommentNavigation(string url)
        {
            if (workItemId == null)
            {
                return false;
            }

            if (url.Contains("path=internalComments") && url.Contains("#action=com.ibm.team.workitem.viewWorkItem"))
            {
                // Everything after the action marker is read as a query string; for
                // "...viewWorkItem&id=42&path=internalComments" the postfix is
                // "&id=42&path=internalComments" and items["id"] is "42".
                var postfix = url.Substring(url.IndexOf("#action=com.ibm.team.workitem.viewWorkItem") +
                    "#action=com.ibm.team.workitem.viewWorkItem".Length);
                var items = System.Web.HttpUtility.ParseQueryString(postfix);
                // Only comments on the work item shown in this form are handled inside the
                // browser; comments on other items navigate normally.
                if (workItemId.Equals(items["id"]))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void HandleSaveEvent()
        {
            // Inject the Javascript to perform a soft save on the current WI
            InjectJavascript(@"triggerSave", CreateSaveWIEvent());
        }

        protected override void HandleSoftRefreshEvent()
        {
            // Same pattern as the save event, calling the editor object's refresh instead.
            InjectJavascript(@"triggerRefresh", CreateRefreshWIEvent());
        }

        private void CreateContextMenuOnChangeSetLink(String href)
        {
            CreateContextMenu(href, "com.ibm.team.scm.ChangeSet");
        }

        protected override void PreserveArtifactIdentifier(String identifier, String value)
        {
            // Packed WIs use the Id and UUID
            // Plan Items use the ItemID
            if("id".Equals(identifier))
            {
                workItemId = value;
            }
            else if("itemId".Equals(identifier))
            {
                workitemItemId = value;;
            }
        }

        /// <summary>
        /// Builds a JSON request with the repository URL, the link and its type, serialises it and
        /// hands it to the base form to ask for the menu entries of that link.
        /// </summary>
        private void CreateContextMenu(String href, String linkType)
        {
            String repoURL = GetRepoURL(href);
            JSONObject obj = new JSONObject();
            obj[@"repoUrl"] = repoURL;
            obj[@"hrefLink"] = href;
            obj[@"linkType"] = linkType;
            StringWriter out1 = new StringWriter();
            obj.Serialize(out1, true);
            String menuJson = out1.ToString();
            HandleRequestContextMenu(menuJson);
        }

        private void OpenWorkItemClicked(object sender, EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, @"WinFormsBrowserForm.OpenWorkItemClicked: Clicked on open work item");
        }

        private void CreateContextMenuOnWorkItemNode(String href)
        {
        }

        protected override void HandleContributeContextMenu(String menuAsJson)
        {
            try
            {
                // Reads the JSON the host sent over the pipe; any parse or shape failure falls to
                // the catch, which logs it and leaves the current menu as it was.
                Object deserialized = Deserializer.ReadObject(menuAsJson, typeof(WebLinkContributedMenuData));
                if (deserialized is WebLinkContributedMenuData)
                {
                    WebLinkContributedMenuData webContributedData = deserialized as WebLinkContributedMenuData;
                    // A null or empty list leaves the page's menu unchanged rather than clearing
                    // it.
                    if (webContributedData.MenuItems != null && webContributedData.MenuItems.Length > 0)
                    {
                        List<WIScriptingMediatorObject.MenuItem> listOfItems = new List<WIScriptingMediatorObject.MenuItem>(webContributedData.MenuItems.Length);
                        foreach (WebContributedMenuItem item in webContributedData.MenuItems)
                        {
                            // A separator is an entry whose command name is "separator" and whose
                            // header is empty; it is sent with the separator marker as its state
                            // and no id, name or icon.
                            if (SEPARATOR.Equals(item.CommandName) && item.MenuHeader.Equals(String.Empty))
                            {
                                // Need to specifically handle a separator command here
                                listOfItems.Add(CreateMenuItem(String.Empty, String.Empty, SEPARATOR, string.Empty));
                                continue;
                            }

                            String iconUrl = IconUtils.GetIconForMenuItem(item.CommandName);
                            // Each other entry gets its icon from its command name and a state
                            // string of "enabled" or "disabled" from the host's flag.
                            String menuState = item.Enabled ? "enabled" : "disabled";
                            listOfItems.Add(CreateMenuItem(item.CommandName, item.MenuHeader, menuState , iconUrl));
                        }

                        scriptingHelper.SetContextMenu(listOfItems);
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Info, @"Failed to convert the contributed menu items sent over the pipe to context menu: " + ex);
            }
        }

        private WIScriptingMediatorObject.MenuItem CreateMenuItem(String id, String name, String state, String icon)
        {
            return new WIScriptingMediatorObject.MenuItem()
            {
                id = id,
                name = name,
                iconurl = icon,
                state = state
            };
        }

        private void CreateContextMenuOnWorkItemLink(String href)
        {
            CreateContextMenu(href, "com.ibm.team.workitem.WorkItem");
        }

        private void WorkItemChangedHandler(object sender, WIScriptingMediatorObject.PageDirtyEventArgs args)
        {
            // The sender must be the WebBrowser control; any other sender, or a page without a
            // URL, drops the event.
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser != null && webBrowser.Document != null && webBrowser.Document.Url != null)
            {
                var documentUrl = webBrowser.Document.Url.ToString();
                // Fills the base form's page-dirty message template with the artifact kind,
                // repository URL, page URL and dirty flag before sending it to the host.
                var body = String.Format(handlePageDirtyMessage, "workitem", GetRepoURL(documentUrl), documentUrl, args.IsDirty);

                HandlePageDirty(body);
            }
        }

        private void WorkItemDeletedHandler(object sender, EventArgs args)
        {
            // Events are unregistered before the delete action so nothing further is forwarded for
            // an item that no longer exists.
            UnregisterEvents();
            HandleDeleteAction();
        }

        private void MenuRequestedHandler(object sender, WIScriptingMediatorObject.MenuRequestedEventArgs args)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            WIScriptingMediatorObject.MenuRequestedInput requestedInput = args.Input;

            if (webBrowser != null && webBrowser.Document != null && webBrowser.Document.Url != null)
            {
                var documentUrl = webBrowser.Document.Url.ToString();

                var repoUrl = GetRepoURL(documentUrl);
                var selectedLinks = new string[] { };
                var menuId = null as string;

                // For header menu items the implicit context will be the WI we are presently browsing
                // An explicit context will be set for our context clicks within the header of the
                // browser control
                if (requestedInput.menuContextName.Equals(@"workitemHeaderMenuItems"))
                {
                    selectedLinks = new string[] { documentUrl };
                    menuId = @"workitemHeaderMenuItems";
                }
                else
                {
                    selectedLinks = GetLinksToOperateUpon(requestedInput.contextValue, requestedInput.selectedItems);
                    menuId = GetLinkType(selectedLinks);
                }

                // The request names the current page as hrefLink and lists every chosen link under
                // selectedLinks, so the host sees both the page and what was clicked.
                JSONArray jsonItems = new JSONArray();
                JSONObject checkObj = new JSONObject();
                checkObj[@"repoUrl"] = repoUrl;
                checkObj[@"hrefLink"] = documentUrl;
                checkObj[@"linkType"] = menuId;

                StringBuilder temp = new StringBuilder(@"[");
                foreach (String item in selectedLinks)
                {
                    String wrapped = String.Concat(@"""", item, @"""");
                    temp.Append(wrapped);
                    jsonItems.Add(item);
                }
                temp.Append(@"]");

                checkObj[@"selectedLinks"] = jsonItems;

                StringWriter out1 = new StringWriter();
                checkObj.Serialize(out1, true);
                string menuJson = out1.ToString();

                HandleRequestContextMenu(menuJson);
            }
        }

        private void MenuClickedHandler(object sender, WIScriptingMediatorObject.MenuClickedEventArgs args)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            WIScriptingMediatorObject.MenuClickedActionInput clickedInput = args.Input;

            if (webBrowser != null && webBrowser.Document != null && webBrowser.Document.Url != null)
            {
                var documentUrl = webBrowser.Document.Url.ToString();

                var repoUrl = GetRepoURL(documentUrl);
                var selectedLinks = new string[] { };
                var menuId = null as string;

                // Links are chosen the same way as in MenuRequestedHandler, so the click applies
                // to the same items the menu was built for.
                if (clickedInput.menuContextName.Equals(@"workitemHeaderMenuItems"))
                {
                    selectedLinks = new string[] { documentUrl };
                    menuId = @"workitemHeaderMenuItems";
                }
                else
                {
                    selectedLinks = GetLinksToOperateUpon(clickedInput.contextValue, clickedInput.selectedItems);
                    menuId = GetLinkType(selectedLinks);
                }

                // Combines repository, page, clicked menu id, chosen links and link type into one
                // message for the base form's link handling.
                String body = CreateMessageForMenuClick(repoUrl, documentUrl, clickedInput.id, selectedLinks, menuId);
                HandleLinkClick(body);
            }
        }

        /// <summary>
        /// The editor object saves its last stored working copy, which the script keeps only after
        /// a workitem/changed event has arrived.
        /// </summary>
        private string CreateSaveWIEvent()
        {
            string script = @"
            function triggerSave() 
            {
                window.vsClientWIEditor.saveWorkItem();
            }
            ";

            return script;
        }

        private string CreateRefreshWIEvent()
        {
            string script = @"
            function triggerRefresh() 
            {
                window.vsClientWIEditor.refreshWorkItem();
            }
            ";

            return script;
        }

        /// <summary>
        /// Only the first link decides the type; for an empty array the result is null, and a link
        /// with neither marker is typed "unknownLinkType".
        /// </summary>
        private string GetLinkType(string[] links)
        {
            if (links.Length > 0)
            {
                string firstItem = links[0];
                if(firstItem.Contains("com.ibm.team.workitem.WorkItem"))
                {
                    return "com.ibm.team.workitem.WorkItem";
                }
                else if(firstItem.Contains("com.ibm.team.scm.ChangeSet"))
                {
                    return "com.ibm.team.scm.ChangeSet";
                }
                else
                {
                    return "unknownLinkType";
                }
            }

            return null;
        }

        private string[] GetLinksToOperateUpon(string contextLink, List<string> selected)
        {
            // Capacity leaves room for the selected links plus the context link.
            int inSelectedCount = selected != null && selected.Count > 0 ? selected.Count + 1 : 1;
            var outLinks = new List<String>(inSelectedCount);
            // Selected links come first in their own order; the context link is added last, and
            // only if it is not already among them. With [a, b] and context b the result is [a,
            // b]; with context c it is [a, b, c].
            if (selected != null && selected.Count > 0)
            {
                foreach (var selectedLink in selected)
                {
                    outLinks.Add(selectedLink);
                }
            }

            if (contextLink != null && !outLinks.Contains(contextLink))
            {
                outLinks.Add(contextLink);
            }

            return outLinks.ToArray();
        }

        private string GetPostLoadScript()
        {
            // The page-side editor object is created and subscribed only when
            // window.vsClientWIEditor is missing, so injecting the script again adds no second
            // subscription. It keeps the latest working copy from workitem/changed, reports change
            // and delete events through window._richClientEntryPoint, and uses that copy for save
            // and refresh. The console and window.onerror are then redirected to the host log, and
            // entries the page had queued in _consoleStack and _errorStack are replayed and
            // cleared.
            string script = @"

            dojo.provide('com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor');

            dojo.declare('com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor', null, 
            {
                constructor: function(parms){
                },

                subscribe: function()
                {
                    if(dojo!=undefined && window.vsClientWIEditor.eventHandle==undefined) {
                        window.vsClientWIEditor.eventHandle = dojo.subscribe('workitem/changed', this.handleWIChanged);
                    }
                    if(dojo!=undefined && window.vsClientWIEditor.deleteEventHandle==undefined) {
                        window.vsClientWIEditor.deleteEventHandle = dojo.subscribe('rtc/workitems/items/deleted', this.handleWIDeleted);
                    }
                },

                unsubscribe: function()
                {
                    if(dojo && window.vsClientWIEditor.eventHandle) {
                        dojo.unsubscribe(window.vsClientWIEditor.eventHandle);
                        window.vsClientWIEditor.eventHandle=undefined;
                    }
                },

                handleWIChanged: function(_wiWorkingCopy)
                {
                    window.vsClientWIEditor.wiWorkingCopy = _wiWorkingCopy;
                    var json = '{\'op\' : \'workitem_changed\', \'value\' : \'' + _wiWorkingCopy.isChanged() + '\'}';
                    window._richClientEntryPoint(json);

                },

                handleWIDeleted: function(workItemIds)
                {                    
                    var _wiWorkingCopy = window.vsClientWIEditor.wiWorkingCopy;
                    var ids = JSON.stringify(workItemIds);
                    var json = '{\'op\' : \'workitem_deleted\', \'currentId\' : \'' + _wiWorkingCopy.getItemId() + '\'' + ', \'value\' : \'' + ids + '\'}';
                    window._richClientEntryPoint(json);

                },

                saveWorkItem: function()
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/rtc/workitem/save', window.vsClientWIEditor.wiWorkingCopy);
                },

                refreshWorkItem: function()
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/rtc/workitem/refresh', window.vsClientWIEditor.wiWorkingCopy);
                }
            });


            if(window.vsClientWIEditor==undefined)
            {
                window.vsClientWIEditor = new com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor();
                window.vsClientWIEditor.subscribe();
            }
            // Hook in the console
            console.error = function() { window.external.RichClientLog('error', JSON.stringify(arguments)); }
            console.warn = function() { window.external.RichClientLog('warn', JSON.stringify(arguments)); }
            console.info = function() { window.external.RichClientLog('info', JSON.stringify(arguments)); }
            console.log = function() { window.external.RichClientLog('verbose', JSON.stringify(arguments)); }

            if ('_consoleStack' in window) {
                // Playback any console information that the page kept for us before we were called to register the callbacks
                for (var idx = 0; idx < _consoleStack.length; idx++) {
                     var consoleItem = _consoleStack[idx];
                     console[consoleItem[0]].apply(console, consoleItem[1]);
                }
                _consoleStack = [];
            }

            // Hook into the window's error handler and playback any errors that happened already
            window.onerror = function() {
                console.error.apply(console, arguments);
            }

            if ('_errorStack' in window) {
                for (var idx=0; idx < _errorStack.length; idx++) {
                   window.onerror.apply(window, _errorStack[idx]);
                }
                _errorStack = [];
            }

            ";

            return script;
        }
    }
}
