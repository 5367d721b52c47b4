/*
 * Links a work item to external artifacts through an OSLC picker. CreateOperation asks the user to
 * choose a CALM service provider in a modal dialog. It then hands a ServiceProviderInfo to an
 * OperationRunner, which runs GetOslcPicker and passes its ConfigurationAwarePickerDescription,
 * cancel flag and any exception to GetChangeRequest. GetOslcPicker copies the repository session
 * cookies into WinINet and fetches picker descriptions, optionally with a global configuration
 * string. If the server answers with an OAuth challenge, HandleAuthentication shows browser login
 * dialogs on the UI thread and retries, caching cookies per provider in the shared static
 * RelatedChangeRequestCookieMap. GetChangeRequest then shows the picker and raises a links-added
 * event for each confirmed selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.RTC.NET.diagnostic;
using Client = com.ibm.team.workitem.client.internalimpl;

namespace com.ibm.team.workitem.ui.operationhandlers
{
    /// <summary>
    /// Used for calling the OSLC Picker.
    /// </summary>
    public class RelatedChangeRequestHandler : OperationCommandHandler
    {
        #region Instance variables
        private readonly AbstractOperation operation = null;
        /// <summary>
        /// Identifier received as id; it is used for the global-configuration lookup and as the
        /// target of the link-added event raised in GetChangeRequest.
        /// </summary>
        private readonly string parentId;
        /// <summary>
        /// Taken from fields at construction; when it is null, CreateOperation returns null without
        /// showing any dialog.
        /// </summary>
        private readonly List<ServiceProviderDTO> calmServiceProviders;
        private readonly ProjectAreaWorkingCopy projectArea;
        private readonly EditorLinksDataFields editorLinksDataFields;
        /// <summary>
        /// When true, GetOslcPicker fetches a global configuration string before reading picker
        /// descriptions, and that string is handed to the OSLCPicker.
        /// </summary>
        private bool isGetGlobalConfigurationTrue;
        #endregion

        #region DLL imports
        /// <summary>
        /// This method calls wininet to get any cookies for the given URI.
        /// URI must be well formed.
        /// </summary>
        /// <param name="url">URL of request, including protocol.</param>
        /// <param name="cookieName">null for all cookies returned in a single string. Delimited by ';'</param>
        /// <param name="cookieData">the cookie string</param>
        /// <param name="size">size in bytes of cookie string</param>
        /// <returns>true if successful, false if error occured.</returns>
        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

        /// <summary>
        /// This method calls wininet to set any cookies for the given URI.
        /// URI must be well formed.
        /// </summary>
        /// <param name="lpszUrlName">URL of request, including protocol.</param>
        /// <param name="lbszCookieName">name of the cookie</param>
        /// <param name="lpszCookieData">the cookie string</param>
        /// <returns>true if successful, false if error occured.</returns>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
        #endregion

        #region public

        /// <summary>
        /// Constructor
        /// </summary> 
        public RelatedChangeRequestHandler(DependencyObject parentControl, string id, bool isGetGlobalConfigurationTrue, ProjectAreaWorkingCopy projectArea, EditorLinksDataFields fields)
            : base(parentControl, CommonWorkItemCommands.AddRelatedArtifacts)
        {
            ParentControl = parentControl;
            parentId = id;
            // The list reference is copied here, while editorLinksDataFields still supplies
            // DisplayName, Id and IsSource when they are read later.
            calmServiceProviders = fields.CalmServiceProviders;
            editorLinksDataFields = fields;
            this.isGetGlobalConfigurationTrue = isGetGlobalConfigurationTrue;
            this.projectArea = projectArea;
        }

        public override string ActionTitle
        {
            get { return WorkItemUILibraryResources.AssociateWorkItem_Menu; }
        }

        protected override string ErrorMessage
        {
            get { return WorkItemUILibraryResources.ErrorAssociateWorkItem; }
        }

        //For the sake of calling OSLCPicker we don't have CreateOperation() hence overriding this method 
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // No providers means nothing to choose, so no dialog is shown and no runner is
            // started; an empty but non-null list still opens the dialog with no entries.
            if (calmServiceProviders == null)
            {
                return null;
            }
            List<SelectionListItem> items = new List<SelectionListItem>(calmServiceProviders.Count);

            //Adding Service providers to the dropdown
            foreach (ServiceProviderDTO dto in calmServiceProviders)
            {
                items.Add(new SelectionListItem(dto.Name, dto));
            }

            //Popup the dialog to show the service providers
            ProjectAreaSelectionDialog dialog = new ProjectAreaSelectionDialog(null, string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, WorkItemUILibraryResources.EditorLinksTab_calm_InitialWindow_Title, editorLinksDataFields.DisplayName), items, GetPickerTypeLabel(), 300, 300);
            // The dialog title joins the initial-window title with the link's display name, and
            // its label comes from GetPickerTypeLabel.
            WPFUtil.ShowModalDialog(dialog);

            //Continue only if the user confirmed a service provider
            if ((dialog.DialogResult ?? false) && dialog.GetSelectedItem() != null)
            {
                // The dialog's createCR flag later decides whether CREATION or SELECTION pickers
                // are kept. The handle is cast with 'as', so a handle that is not a
                // ServiceProviderDTO leaves Dto null.
                ServiceProviderInfo servieInfo = new ServiceProviderInfo
                {
                    Dto = dialog.GetSelectedItem().Handle as ServiceProviderDTO,
                    ConsumerRepoUri = GetRepositoryURL(),
                    ParentControl = ParentControl,
                    ProjectArea = projectArea,
                    IsShowCreateRequestTrue = dialog.createCR
                };

                #region Run OSLC Picker in background thread
                // The status viewer is bound to the dispatcher of the calling thread, which is the
                // one running this command handler.
                IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.EditorLinksTab_Calm_GeneralProgress);
                OperationRunner<ServiceProviderInfo, ConfigurationAwarePickerDescription> runner = new OperationRunner<ServiceProviderInfo, ConfigurationAwarePickerDescription>(progressViewer)
                {
                    IsBlocking = true
                };

                // GetOslcPicker produces the picker description from servieInfo; GetChangeRequest
                // receives the same argument together with that result, the cancel flag and any
                // exception thrown.
                runner.Run(GetOslcPicker, servieInfo, GetChangeRequest);
                #endregion

                return operation;
            }
            else
            {
                return null;
            }
        }

        private string GetPickerTypeLabel()
        {
            // A null or empty link type id yields an empty label instead of falling through to the
            // change-request default.
            if (string.IsNullOrEmpty(editorLinksDataFields.Id))
            {
                return string.Empty;
            }

            // Maps the link type id to the kind of artifact the picker offers; for example
            // "com.ibm.team.workitem.linktype.tracksworkitem" yields the plan-item label, and any
            // id not listed yields the change-request label.
            switch (editorLinksDataFields.Id)
            {
                case "com.ibm.team.workitem.linktype.cm.affectedByDefect":
                    return WorkItemUILibraryResources.OSLC_Label_Defect;

                case "com.ibm.team.workitem.linktype.trackedworkitem":
                case "com.ibm.team.workitem.linktype.cm.affectsPlanItem":
                case "com.ibm.team.workitem.linktype.tracksworkitem":
                    return WorkItemUILibraryResources.OSLC_Label_PlanItem;

                case "com.ibm.team.workitem.linktype.affectsExecutionResult":
                    return WorkItemUILibraryResources.OSLC_Label_TestCaseResult;

                case "com.ibm.team.workitem.linktype.blocksTestExecutionRecord":
                case "com.ibm.team.workitem.linktype.qm.relatedExecutionRecord":
                    return WorkItemUILibraryResources.OSLC_Label_TestExecutionRecord;

                case "com.ibm.team.workitem.linktype.implementsRequirement":
                case "com.ibm.team.workitem.linktype.rm.relatedRequirement":
                case "com.ibm.team.workitem.linktype.rm.tracksRequirement":
                    return WorkItemUILibraryResources.OSLC_Label_Requirement;

                case "com.ibm.team.workitem.linktype.qm.relatedTestCase":
                case "com.ibm.team.workitem.linktype.testedByTestCase":
                    return WorkItemUILibraryResources.OSLC_Label_TestCase;

                case "com.ibm.team.workitem.linktype.qm.relatedTestPlan":
                    return WorkItemUILibraryResources.OSLC_Label_TestPlan;

                case "com.ibm.team.workitem.linktype.qm.relatedTestScript":
                    return WorkItemUILibraryResources.OSLC_Label_TestScript;


                // The related-change-management id is listed explicitly but shares the default
                // branch.
                case "com.ibm.team.workitem.linktype.relatedChangeManagement":
                default:
                    return WorkItemUILibraryResources.OSLC_Label_ChangeRequest;
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is always enabled; a missing provider list is handled inside
            // CreateOperation.
            return true;
        }

        #region Long Running Task
        private ConfigurationAwarePickerDescription GetOslcPicker(ServiceProviderInfo argument, IProgressMonitor monitor)
        {
            // The repository is resolved from the project area's connection URI, and the CALM
            // service used for picker descriptions is taken from that repository.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(argument.ConsumerRepoUri);
            ICALMFoundationRestService workitemClient = Client.WorkItemClient.GetCALMService(repo);

            try
            {
                // The monitor is wrapped with 100 units of work, and half of them go to the
                // global-configuration lookup. Reassigning the variable makes the Done call in the
                // finally block close the wrapped monitor, even when an exception escapes.
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.EditorLinksTab_Calm_GeneralProgress, 100);

                // Puts the repository session into the WinINet cookie store before any request,
                // and that store is what GetInternetCookie later reads.
                SetSessionCookies(repo);

                String globalConfiguration = null;
                PickerDescriptionDTO pickCREntity = null;

                // This one parameter object is reused by HandleAuthentication, which adds the
                // OAuth fields to it before retrying.
                ParmsGetCALMPickerDescription pickerDescriptionParams = new ParmsGetCALMPickerDescription
                {
                    projectAreaItemId = argument.ProjectArea.DTO.ItemId,
                    serviceDocumentUrl = argument.Dto.ServiceDocumentUrl,
                    itemLinkType = argument.Dto.ItemLinkType
                };
                PickerDescriptionDTO[] pickerDescription;

                // Only OSLCTeamRepositoryException is turned into the authentication path, whether
                // it came from the global-configuration lookup or from the picker request. In the
                // first case globalConfiguration stays null. Any other exception escapes to the
                // runner and reaches GetChangeRequest.
                try
                {
                    if (isGetGlobalConfigurationTrue)
                    {
                        //getting the context for a plan item
                        globalConfiguration = Client.WorkItemClient.DefaultInstance.GetGlobalConfigurationStringForWorkItemByLinkType(repo, projectArea, parentId, argument.Dto.ItemLinkType, new SubProgressMonitor(monitor, 50));
                    }
                    pickerDescription = workitemClient.getAllPickerDescriptions(pickerDescriptionParams);
                    pickCREntity = GetPickerDTOFromPickerArray(pickerDescription, argument.IsShowCreateRequestTrue);
                }
                catch (OSLCTeamRepositoryException ex)
                {
                    pickCREntity = HandleAuthentication(ex, workitemClient, pickerDescriptionParams, argument.IsShowCreateRequestTrue);
                }

                // PickerDescription can be null here: no matching picker, a cancelled type choice,
                // or an unparsable challenge. GetChangeRequest reports that as a general error.
                return new ConfigurationAwarePickerDescription()
                {
                    GlobalConfiguration = globalConfiguration,
                    PickerDescription = pickCREntity
                };
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Parses the OAuth challenge carried by the failed response and copies its token, secret
        /// and provider into the request parameters. It then authenticates through a browser dialog
        /// and repeats the picker request.
        /// </summary>
        private PickerDescriptionDTO HandleAuthentication(OSLCTeamRepositoryException exp, ICALMFoundationRestService workitemClient, ParmsGetCALMPickerDescription param, bool IsShowCreateRequestTrue)
        {
            // Returns null for a null exception, and the caller then reports a missing picker
            // description.
            if (exp == null)
            {
                return null;
            }
            WebResponse wreponse = exp.httpResponse;
            // The challenge URL arrives in a response header. It is HTML-decoded and then
            // URL-decoded before the query parts are split apart.
            string challenge = wreponse.Headers.Get("X-jazz-web-oauth-url");
            string convert = HttpUtility.UrlDecode(HtmlToStringConverter.Convert(challenge));

            string[] tokensUrl = convert.Split(new Char[] { '?' });
            // Exactly two '?' are required, so that the third part is the OAuth query. For
            // "a?b?oauth_token=x&oauth_provider=y", tokensUrl[2] is
            // "oauth_token=x&oauth_provider=y". Any other shape returns null.
            if (tokensUrl.Length == 3)
            {
                string tokens = tokensUrl[2];
                string[] tokenKeyValue = tokens.Split(new Char[] { '&' });
                Dictionary<string, string> dictParms = new Dictionary<string, string>();
                foreach (string line in tokenKeyValue)
                {
                    string[] keyValue = line.Split(new Char[] { '=' });
                    // Each pair needs an '=' to supply keyValue[1], and a repeated key makes
                    // Dictionary.Add throw.
                    dictParms.Add(keyValue[0], keyValue[1]);
                }
                if (dictParms.ContainsKey("oauth_token"))
                {
                    param.oauth_token = dictParms["oauth_token"];
                }
                if (dictParms.ContainsKey("request_token_secret"))
                {
                    param.request_token_secret = dictParms["request_token_secret"];
                }
                if (dictParms.ContainsKey("oauth_provider"))
                {
                    // The provider is URL-decoded a second time, on top of the decoding already
                    // applied to the whole header.
                    param.oauth_provider = HttpUtility.UrlDecode(dictParms["oauth_provider"]);
                }

                PickerDescriptionDTO pickerdescripDto = null;
                try
                {
                    String cookie = null;
                    //Check for authentication scenarios
                    if (string.IsNullOrEmpty(param.oauth_provider))
                    {
                        // Without a provider, the literal "undefined" is sent to the server and
                        // also becomes the cookie-cache key, and no WinINet lookup is done.
                        param.oauth_provider = "undefined";
                    }
                    else
                    {
                        cookie = GetInternetCookie(param.oauth_provider);
                    }
                    // A JSESSION cookie already held for the provider means the dialog only needs
                    // to visit the first part joined with the OAuth query, dropping the middle
                    // part. Otherwise the full challenge URL is opened, and a cookie cached for
                    // the provider may skip the dialog.
                    if (!string.IsNullOrEmpty(cookie))
                    {
                        string oauthUri = tokensUrl[0] + "?" + tokensUrl[2];
                        ShowandCloseAuthenticationDialog(ParentControl, oauthUri);
                    }
                    else
                    {
                        GetAuthenticatedUri(ParentControl, challenge, true, param.oauth_provider);
                    }
                    // Retries the request, now carrying the OAuth parameters parsed above.
                    PickerDescriptionDTO[] pickerDescription = workitemClient.getAllPickerDescriptions(param);
                    pickerdescripDto = GetPickerDTOFromPickerArray(pickerDescription, IsShowCreateRequestTrue);
                }
                catch (OSLCTeamRepositoryException)
                {
                    // On a second failure the login is forced with the cache bypassed and the
                    // request is retried once more; an exception from this retry propagates to the
                    // runner.
                    GetAuthenticatedUri(ParentControl, challenge, false, param.oauth_provider);
                    PickerDescriptionDTO[] pickerDescription = workitemClient.getAllPickerDescriptions(param);
                    pickerdescripDto = GetPickerDTOFromPickerArray(pickerDescription, IsShowCreateRequestTrue);
                }
                return pickerdescripDto;
            }
            return null;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the PickeDescriptionDTO for the given service provider and shows the create item of CR if the IsShowCreateRequestTrue is true
        /// </summary>
        /// <param name="descriptionDto">PickerDescriptionDTO corresponding to selected service provider</param>
        /// <param name="IsShowCreateRequestTrue"></param>
        /// <returns></returns>
        private PickerDescriptionDTO GetPickerDTOFromPickerArray(PickerDescriptionDTO[] descriptionDto, bool IsShowCreateRequestTrue)
        {
            // Keeps only the pickers whose type matches the request: "CREATION" when creating,
            // "SELECTION" otherwise. With none matching, null is returned; with one, that picker
            // is used; with several, the user chooses. A null PickerType makes Equals throw.
            if (IsShowCreateRequestTrue)
            {
                List<PickerDescriptionDTO> pickerArray = new List<PickerDescriptionDTO>();
                foreach (PickerDescriptionDTO pick in descriptionDto)
                {
                    if (pick.PickerType.Equals("CREATION"))
                    {
                        pickerArray.Add(pick);
                    }
                }
                if (pickerArray.Count > 1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(pickerArray.Count);
                    PickerDescriptionDTO pickerDTO = null;
                    foreach (PickerDescriptionDTO dto in pickerArray)
                    {
                        items.Add(new SelectionListItem(dto.Label, dto));
                    }
                    // Dispatcher.Invoke blocks until the dialog delegate has run on the UI thread,
                    // so pickerDTO is set before it is returned.
                    ParentControl.Dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(
                                delegate
                                {
                                    pickerDTO = GetCRType(items);
                                }));
                    return pickerDTO;
                }
                else if (pickerArray.Count == 1)
                {
                    return pickerArray[0];
                }
            }
            else
            {
                List<PickerDescriptionDTO> pickerArray = new List<PickerDescriptionDTO>();
                foreach (PickerDescriptionDTO pick in descriptionDto)
                {
                    if (pick.PickerType.Equals("SELECTION"))
                    {
                        pickerArray.Add(pick);
                    }
                }
                if (pickerArray.Count > 1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(pickerArray.Count);
                    PickerDescriptionDTO pickerDTO = null;
                    foreach (PickerDescriptionDTO dto in pickerArray)
                    {
                        items.Add(new SelectionListItem(dto.Label, dto));
                    }
                    // Same synchronous UI-thread choice as in the creation branch, this time over
                    // the selection pickers.
                    ParentControl.Dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(
                                delegate
                                {
                                    pickerDTO = GetCRType(items);
                                }));
                    return pickerDTO;
                }
                else if (pickerArray.Count == 1)
                {
                    return pickerArray[0];
                }
            }
            return null;

        }

        /// <summary>
        /// Gets the pickerdto for the selected CR type
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private static PickerDescriptionDTO GetCRType(List<SelectionListItem> items)
        {
            // Returns null when the dialog is cancelled or nothing is selected, and the calling
            // chain then reports a general error.
            SimpleSelectionDialog dialog = new SimpleSelectionDialog(null, WorkItemUILibraryResources.SelectChangeRequestType, items, 300, 300);
            WPFUtil.ShowModalDialog(dialog);
            if ((dialog.DialogResult ?? false) && dialog.GetSelectedItem() != null)
            {
                return dialog.GetSelectedItem().Handle as PickerDescriptionDTO;
            }
            return null;
        }

        /// <summary>
        /// Returns the cached cookie for the provider if allowed and present.
        /// Otherwise the user is prompted to login in a browser dialog on the UI thread
        /// and the resulting cookie is cached for the provider.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="oauthUri"></param>
        /// <param name="isCachetrue"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        private string GetAuthenticatedUri(DependencyObject parent, string oauthUri, bool isCachetrue, string provider)
        {
            // Despite its name, this yields a cookie. With isCachetrue, a cookie cached for the
            // provider is reused without a dialog; otherwise the browser login runs on the
            // parent's UI thread. Any non-empty result replaces the provider's cache entry, and an
            // empty one leaves the map unchanged and returns null.
            String cachedUri = string.Empty;
            String cookie = string.Empty;
            if (isCachetrue)
            {
                // TryGetValue sets cachedUri to null when the provider is absent, and
                // IsNullOrEmpty below treats that as a cache miss.
                RelatedChangeRequestCookieMap.map.TryGetValue(provider, out cachedUri);
            }

            if (String.IsNullOrEmpty(cachedUri))
            {
                parent.Dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(
                                delegate
                                {
                                    cookie = ShowPickerInUIThread(oauthUri);
                                }));
            }
            else
            {
                cookie = cachedUri;
            }
            if (!string.IsNullOrEmpty(cookie))
            {
                if (RelatedChangeRequestCookieMap.map.ContainsKey(provider))
                {
                    // Removing the old entry first is needed because Dictionary.Add throws on an
                    // existing key.
                    RelatedChangeRequestCookieMap.map.Remove(provider);
                }
                RelatedChangeRequestCookieMap.map.Add(provider, cookie);
                return cookie;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get the internet cookie value for a given URI.
        /// </summary>
        /// <param name="uri">cae/service/oauth?provider=server</param>
        /// <returns></returns>
        private static string GetInternetCookie(string uri)
        {
            // Probes WinINet for cookies from the server root towards the full path.
            int size = 0;
            int index = 0;

            StringBuilder cookieData = new StringBuilder(size);
            Uri oauthUri = new Uri(uri);
            string[] parts = uri.Split(new string[] { oauthUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);

            String url = parts[0];

            do
            {
                //URL needs to be well-formed
                try
                {
                    // Called with a zero-size buffer so that WinINet only reports the size it
                    // needs; that size is 0 while no cookie matches.
                    InternetGetCookie(url, null, cookieData, ref size);
                }
                catch (Exception) {/*Ignore this exception and continue while it looks for cookies*/}

                //get parts of the url to call again
                if (size == 0)
                {
                    url += oauthUri.Segments[index++];
                }

            } while (size < 1 && index != oauthUri.Segments.Length);


            if (size > 0)
            {
                // A second call with a buffer of the reported size fetches the data from the URL
                // that matched.
                cookieData = new StringBuilder(size);
                InternetGetCookie(url, null, cookieData, ref size);
                string cookie = cookieData.ToString();
                // Only a cookie string containing "JSESSION" counts as a session; anything else
                // gives an empty string.
                if (!string.IsNullOrEmpty(cookie) && cookie.Contains("JSESSION"))
                {
                    return cookieData.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens the URI in a web browser dialog and returns the resulting cookie.
        /// </summary>
        /// <param name="oauthUri"></param>
        /// <returns></returns>
        private static string ShowPickerInUIThread(string oauthUri)
        {
            // Must run on the UI thread, and every caller here reaches it through
            // Dispatcher.Invoke. The dialog's ResultCookie is what the login yields.
            WebBrowserDialog browserDialog = new WebBrowserDialog();
            browserDialog.show(oauthUri);
            return browserDialog.ResultCookie;
        }

        /// <summary>
        /// Opens the URI in a web browser dialog on the UI thread of the parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="oauthUri"></param>
        private void ShowandCloseAuthenticationDialog(DependencyObject parent, string oauthUri)
        {
            // Shows the dialog synchronously on the parent's UI thread and discards the cookie,
            // because here only the dialog's visit to the URI is needed.
            parent.Dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(
                            delegate
                            {
                                ShowPickerInUIThread(oauthUri);
                            }));
        }

        /// <summary>
        /// Reports outcomes in a fixed order: a cancel returns silently, an exception goes to the
        /// exception handler, a missing description shows a general error, and a missing URL shows
        /// a not-supported error. These checks come before any use of pickerDescription, which can
        /// be null on cancel or failure.
        /// </summary>
        private void GetChangeRequest(ServiceProviderInfo argument, ConfigurationAwarePickerDescription pickerDescription, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return;
            }

            if (exception != null)
            {
                ExceptionHandler.HandleException(WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.EditorLinksTab_Calm_GeneralError, exception);
                return;
            }

            if (pickerDescription.PickerDescription == null)
            {
                MessageDetails details = new MessageDetails(WorkItemUILibraryResources.EditorLinksTab_Calm_GeneralError);
                MessageDialog.Error(argument.ParentControl, WorkItemUILibraryResources.ERROR_TITLE, details);
                return;
            }

            if (string.IsNullOrEmpty(pickerDescription.PickerDescription.Url))
            {
                MessageDetails details = new MessageDetails(WorkItemUILibraryResources.editortab_Calm_Notsupported);
                MessageDialog.Error(argument.ParentControl, string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, WorkItemUILibraryResources.ERROR_TITLE, editorLinksDataFields.DisplayName), details);
                return;
            }

            // The picker size comes from the provider's hints through GetSize, and the global
            // configuration string, possibly null, is passed along.
            OSLCPicker picker = new OSLCPicker(argument.ParentControl, pickerDescription.PickerDescription.Title, GetSize(pickerDescription.PickerDescription.WidthHint), GetSize(pickerDescription.PickerDescription.HeightHint), pickerDescription.GlobalConfiguration);
            picker.ShowPicker(pickerDescription.PickerDescription.Url);

            // Each confirmed element becomes an OSLCLinkReturnParams of URL and label. All of them
            // go out in one event, together with the link type and whether the work item is the
            // link's source.
            if ((picker.DialogResult ?? false) && picker.SelectedElements != null)
            {
                List<OSLCLinkReturnParams> element = new List<OSLCLinkReturnParams>();
                foreach (OSLCPicker.PickerResult pickedElement in picker.SelectedElements)
                {
                    element.Add(new OSLCLinkReturnParams(pickedElement.URL, pickedElement.Label));
                }
                WorkItemEventMediator.DefaultInstance.RaiseOnEditorLinksTabCALMLinkAddedEvent(parentId, argument.Dto.ItemLinkType, element, editorLinksDataFields.IsSource);
            }
        }

        /// <summary>
        /// Modifies the size given by the service provider to fit the popup window
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private int GetSize(string size)
        {
            // Accepts only sizes of the form "<integer>px", so "640px" gives 690. Other forms such
            // as "80%" or "abcpx", and null, give the default 500 plus 50, which is 550. The reset
            // after TryParse is needed because a failed parse sets value to 0.
            int value = 500;
            if (!string.IsNullOrEmpty(size) && size.EndsWith("px"))
            {
                if (!int.TryParse(size.Substring(0, size.Length - 2), out value))
                {
                    value = 500;
                }
            }
            return value + 50;
        }

        /// <summary>
        /// Gets the repository URL for the current project area 
        /// </summary>
        /// <returns></returns>
        private String GetRepositoryURL()
        {
            // Requires the project area to have a parent carrying connection info.
            return projectArea.Parent.ConnectionInfo.RepositoryURI;
        }

        /// <summary>
        /// Copies the unexpired repository session cookies into the WinINet cookie store
        /// </summary>
        /// <param name="repo"></param>
        private static void SetSessionCookies(ITeamRepository repo)
        {
            // Failures are traced, not thrown, so the picker request still runs without the copied
            // cookies.
            try
            {
                if (repo == null)
                {
                    return;
                }

                CookieCollection repoCookies = GetRepositorySessionCookies(repo);
                Uri uri = new Uri(repo.ConnectionInfo.RepositoryURI);
                // Same split as in GetInternetCookie, so the cookies are stored for the server
                // root, scheme, host and port, rather than the repository path.
                string[] parts = repo.ConnectionInfo.RepositoryURI.Split(new string[] { uri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                String url = parts[0];

                if (repoCookies != null)
                {
                    foreach (Cookie cookie in repoCookies)
                    {
                        // Expired cookies are skipped; every live one is written to WinINet under
                        // its own name.
                        if (!cookie.Expired)
                            InternetSetCookie(url, cookie.Name, cookie.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Gets the repository session cookies
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        private static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            // On AuthenticationRequiredException the repository is re-authenticated, or an
            // interactive login is opened when that is not possible. The cookie read is then
            // repeated once outside the try, so a second failure reaches SetSessionCookies' catch.
            try
            {
                CookieCollection cookieCollection = WebUIUtils.GetRepositorySessionCookies(repository);
                return cookieCollection;
            }
            catch (AuthenticationRequiredException)
            {
                //Authenticate again before retrying
                if (repository.CanReauthenticate())
                {
                    repository.ReAuthenticate();
                }
                else
                {
                    CommonLoginUtils.Login(null, repository);
                }
            }
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }
        #endregion

        #endregion
    }

    #region Inner Class

    /// <summary>
    /// Class that represents the parameters to call the OSLCPicker
    /// </summary>
    class ServiceProviderInfo
    {
        /// <summary>
        /// Control whose dispatcher runs the dialogs during authentication and which owns the error
        /// messages and the picker.
        /// </summary>
        public DependencyObject ParentControl { get; set; } 
        public ServiceProviderDTO Dto { get; set; } 
        /// <summary>
        /// Repository URI taken from the project area's connection info; GetOslcPicker resolves the
        /// repository from it.
        /// </summary>
        public string ConsumerRepoUri { get; set; }
        public ProjectAreaWorkingCopy ProjectArea { get; set; }
        /// <summary>
        /// Set from the selection dialog's create option; it decides whether CREATION or SELECTION
        /// pickers are kept.
        /// </summary>
        public bool IsShowCreateRequestTrue { get; set; }
    }

    /// <summary>
    /// Class that represents the return values from the OSLC Picker
    /// </summary>
    class ConfigurationAwarePickerDescription
    {
        /// <summary>
        /// Null when no usable picker was found or the user cancelled a picker-type choice;
        /// GetChangeRequest reports that as an error.
        /// </summary>
        public PickerDescriptionDTO PickerDescription { get; set; }
        /// <summary>
        /// Null unless a global configuration was requested and the lookup completed before any
        /// authentication failure.
        /// </summary>
        public String GlobalConfiguration { get; set; } 
    }
    #endregion
}
