/*
 * Lets a user choose OSLC link targets for a file link type. GetOslcRequestInfo asks the
 * filesystem REST client which service providers serve one link type. ProcessOslcRequestInfo takes
 * that result, with a cancel flag and an exception, and lists the providers in a selection dialog.
 * It then runs GetOslcPicker and ProcessOslcPicker through a blocking OperationRunner to fetch the
 * chosen provider's picker description and open the picker web dialog, which yields artifact URLs
 * and labels. Repository session cookies are copied into the WinINet cookie store before picker
 * descriptions are requested, and an authentication failure opens the OAuth URL in a browser
 * dialog before retrying; dialogs run on the request's Dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.client.internalimpl;
using System.Windows.Threading;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using System.Net;
using System.Collections;
using com.ibm.team.process.ui.web;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using System.Threading;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.util;
using System.Web;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;

namespace com.ibm.team.scm.ui.util
{
    public class OslcUtil
    {
        /// <summary>
        /// Inputs for the provider query. Dispatcher is carried along so later steps can show their
        /// dialogs on that thread.
        /// </summary>
        public struct OslcRequest
        {
            public string RepositoryUri { get; set; }
            public string ProjectAreaId { get; set; }
            public string LinkTypeId { get; set; }
            public string GlobalContextUri { get; set; }
            public Dispatcher Dispatcher { get; set; }
        };

        /// <summary>
        /// One chosen artifact. Only picker results with a non-null URL become one of these.
        /// </summary>
        public struct OslcDataResult
        {
            public string LinkUri{ get; set; }    
            public string LinkLabel { get; set; }
        }

        /// <summary>
        /// IsCreateRequestTrue chooses between CREATION and SELECTION picker descriptions, and it
        /// also chooses how the picker dialog title is built.
        /// </summary>
        public struct OslcDataInput
        {
            public string ConsumerRepoUri { get; set; }
            public bool IsCreateRequestTrue { get; set; }
            public string GlobalContextUri { get; set; }
        }

        /// <summary>
        /// A class rather than a struct, so the instance stored as a selection item's Handle is the
        /// same object that is later filled with OslcDataInput and Dispatcher. GetOslcPicker then
        /// reads those fields.
        /// </summary>
        public class OslcPickerInfo
        {
            public OslcDataInput OslcDataInput { get; set; }
            public Dispatcher Dispatcher { get; set; }
            public string LinkType { get; set; }
            public string LinkTypeId { get; set; }
            public string LinkUri { get; set; }
        }

        /// <summary>
        /// Link type ids are sent to the server as given and compared in GetPickerTypeLabel to
        /// choose the dialog prompt.
        /// </summary>
        public const string FILE_TO_REQUIREMENT_LINKTYPE_ID               = "com.ibm.team.scm.service.file.implements.requirement.link";

        public const string FILE_IMPLEMENTS_FILE_LINKTYPE_ID             = "com.ibm.team.scm.service.file.implements.file.link";
        public const string FILE_TRACKS_FILE_LINKTYPE_ID                 = "com.ibm.team.scm.service.file.tracks.file.link";
        public const string FILE_AFFECTS_FILE_LINKTYPE_ID                = "com.ibm.team.scm.service.file.affects.file.link";
        public const string FILE_REFERENCES_FILE_LINKTYPE_ID             = "com.ibm.team.scm.service.file.references.file.link";

        public const string FILE_IMPLEMENTS_TESTSCRIPT_LINKTYPE_ID       = "com.ibm.team.scm.service.file.implements.testscript.link";

        public const string FILE_REFERENCES_TESTCASE_RESULT_LINKTYPE_ID  = "com.ibm.team.scm.service.file.references.testcase.result.link";
        public const string FILE_REFERENCES_TESTSUITE_RESULT_LINKTYPE_ID = "com.ibm.team.scm.service.file.references.testsuite.result.link";

        public const string OSLC_CONFIG_CONTEXT = "?oslc_config.context=";

        /// <summary>
        /// Called with a size passed by reference. GetInternetCookie first calls it with a size of
        /// zero to learn the needed length, then calls it again with a buffer of that length.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetGetCookie(String url, String cookieName, StringBuilder cookieData, ref int size);

        /// <summary>
        /// Writes one cookie into the process's WinINet store for the given URL. SetSessionCookies
        /// uses it so the browser-based dialogs send the repository session.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Returns whatever the REST call returns, which may be null. An exception from either call
        /// leaves the method, but the finally block still closes the monitor.
        /// </summary>
        public static AssociateFileInfoDTO[] GetOslcRequestInfo(OslcRequest request, IProgressMonitor monitor)
        {
            AssociateFileInfoDTO[] associateFileInfoDTOArray = null;

            try
            {
                // 100 work units: 20 for getting the REST client and 80 for the provider query.
                monitor.BeginWork(SCMUILibraryResources.FetchingOslcProviders, 100);
                IFilesystemRestClient filesystemRestClient =
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));
                monitor.Worked(20);

                ParmsAssociateFileInfo parms = new ParmsAssociateFileInfo();
                parms.repositoryUrl = request.RepositoryUri;
                parms.projectAreaItemId = request.ProjectAreaId;
                // Exactly one link type id is requested, but ProcessOslcRequestInfo still loops
                // over every returned DTO.
                parms.linkTypeIds = new string[1];
                parms.linkTypeIds[0] = request.LinkTypeId;
                associateFileInfoDTOArray = filesystemRestClient.getAssociateFileInfo(parms, new SubProgressMonitor(monitor, 80));
                monitor.Worked(80);
            }
            finally
            {
                monitor.Done();
            }
            return associateFileInfoDTOArray;
        }

        /// <summary>
        /// Returns null on cancel, on an exception, when no provider exists or when the provider
        /// dialog is dismissed. Otherwise it returns the list built by ProcessOslcPicker, which may
        /// be null or empty.
        /// </summary>
        public static List<OslcDataResult> ProcessOslcRequestInfo(OslcRequest request, AssociateFileInfoDTO[] result, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return null;
            }

            // Built once because both the exception path and the two "nothing found" paths show
            // the same message.
            string unavailableMessage = string.Format(SCMUILibraryResources.NoOlscProviderFound, request.LinkTypeId);
            if (exception != null)
            {
                ExceptionHandler.HandleException(SCMUILibraryResources.FetchingOslcProviders, unavailableMessage, exception);
                return null;
            }

            if (result == null || result.Length == 0)
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchingOslcProviders, unavailableMessage);
                return null;
            }

            List<SelectionListItem> selectionItems = new List<SelectionListItem>();
            // Each service provider of each DTO becomes one list item, and DTOs with null
            // ServiceProviders add nothing. For example, two DTOs with three providers and null
            // give three items.
            foreach (AssociateFileInfoDTO associateFileInfo in result)
            {
                if (associateFileInfo.ServiceProviders != null)
                {
                    foreach (AssociateChangeRequestInfoDTO serviceProvider in associateFileInfo.ServiceProviders)
                    {
                        OslcPickerInfo oslcPickerInfo = new OslcPickerInfo();
                        oslcPickerInfo.LinkTypeId = associateFileInfo.LinkTypeId;
                        oslcPickerInfo.LinkType = serviceProvider.ProjectLinkType;
                        oslcPickerInfo.LinkUri = serviceProvider.ProjectLinkTargetServiceUrl;

                        selectionItems.Add(new SelectionListItem(serviceProvider.ProjectLinkLabel, oslcPickerInfo));
                    }
                }
            }

            // Checked again because DTOs can arrive with no providers, which leaves the list empty
            // even though the result array was not.
            if (selectionItems.Count == 0)
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchingOslcProviders, unavailableMessage);
                return null;
            }

            // The picker type label becomes the dialog's prompt. For an unrecognised link type it
            // is an empty string.
            ProjectAreaSelectionDialog dialog = new ProjectAreaSelectionDialog(null, SCMUILibraryResources.ArtifactLinkDlgTitle, selectionItems,
                                                                                        OslcUtil.GetPickerTypeLabel(request.LinkTypeId), 300, 300);
            WPFUtil.ShowModalDialog(dialog);

            // A null DialogResult counts as false, so closing the window counts as a cancel.
            if (dialog.DialogResult.GetValueOrDefault() && dialog.GetSelectedItem() != null)
            {
                // Handle is the OslcPickerInfo created in the loop above, so the fields set next
                // are the ones GetOslcPicker reads.
                OslcPickerInfo selectedOslcPickerInfo = dialog.GetSelectedItem().Handle as OslcPickerInfo;
                OslcDataInput oslcDataInput = new OslcDataInput();
                oslcDataInput.ConsumerRepoUri = request.RepositoryUri;
                // The dialog's createCR flag decides whether the later picker creates an artifact
                // or selects existing ones.
                oslcDataInput.IsCreateRequestTrue = dialog.createCR;
                oslcDataInput.GlobalContextUri = request.GlobalContextUri;

                selectedOslcPickerInfo.OslcDataInput = oslcDataInput;
                selectedOslcPickerInfo.Dispatcher = request.Dispatcher;

                List<OslcDataResult> oslcDataList = null;
        
                IProgressViewer progressMonitor = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(request.Dispatcher, SCMUILibraryResources.FetchArtifacts);
                {
                    // The return below reads oslcDataList, which only the completion delegate
                    // writes. That relies on IsBlocking making Run wait for that delegate.
                    OperationRunner<object, PickerDescriptionDTO> opRunner = new OperationRunner<object, PickerDescriptionDTO>(progressMonitor);
                    opRunner.IsBlocking = true;

                    opRunner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        return OslcUtil.GetOslcPicker(selectedOslcPickerInfo, monitor);

                    }, null, delegate(object input, PickerDescriptionDTO pickerResult, bool isCanceled, Exception exception2)
                    {
                        oslcDataList = OslcUtil.ProcessOslcPicker(oslcDataInput, pickerResult, isCanceled, exception2);
                    });

                    return oslcDataList;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a link type id to a display label. The four file-to-file ids share one label, and
        /// any other id, including null, gives string.Empty.
        /// </summary>
        public static string GetPickerTypeLabel(string linkTypeId)
        {
            string displayLabel;
            switch (linkTypeId) {
                case FILE_IMPLEMENTS_FILE_LINKTYPE_ID:
                case FILE_TRACKS_FILE_LINKTYPE_ID:
                case FILE_AFFECTS_FILE_LINKTYPE_ID:
                case FILE_REFERENCES_FILE_LINKTYPE_ID:
                     displayLabel = SCMUILibraryResources.OsclFileDisplayText;
                     break;
                case FILE_TO_REQUIREMENT_LINKTYPE_ID:
                     displayLabel = SCMUILibraryResources.OslcRequirementDisplayText;
                     break;
                case FILE_REFERENCES_TESTSUITE_RESULT_LINKTYPE_ID:
        		        displayLabel = SCMUILibraryResources.OslcTestSuiteResultDisplayText;
                     break;
                case FILE_REFERENCES_TESTCASE_RESULT_LINKTYPE_ID:
        		        displayLabel = SCMUILibraryResources.OslcTestCaseResultDisplayText;
                     break;
                case FILE_IMPLEMENTS_TESTSCRIPT_LINKTYPE_ID:
                     displayLabel = SCMUILibraryResources.OslcTestScriptDisplayText;
                     break;
                default:
                     displayLabel = string.Empty;
                     break;
            }
            return displayLabel;
        }

        /// <summary>
        /// Resolves the repository from the consumer URI and requests all picker descriptions for
        /// the provider's service document URL and link type. Only OSLCTeamRepositoryException is
        /// caught, and it goes to HandleAuthentication, which retries after authentication. Other
        /// exceptions leave the method and reach the runner's completion delegate as its exception.
        /// </summary>
        public static PickerDescriptionDTO GetOslcPicker(OslcPickerInfo pickerInfo, IProgressMonitor monitor)
        {
            PickerDescriptionDTO pickerDescDTO;

            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(pickerInfo.OslcDataInput.ConsumerRepoUri);
            ServiceInterfaceManager serviceMgr = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            ICALMFoundationRestService workitemRestService = serviceMgr.GetCALMRestServiceInterface<ICALMFoundationRestService>();

            // Copies session cookies into WinINet before the REST call. SetSessionCookies swallows
            // its own failures, so the call still goes ahead without them.
            SetSessionCookies(repo);

            ParmsGetCALMPickerDescription param = new ParmsGetCALMPickerDescription();
            param.serviceDocumentUrl = pickerInfo.LinkUri;
            param.itemLinkType = pickerInfo.LinkTypeId;

            try
            {
                PickerDescriptionDTO[] dtoPickerDes = workitemRestService.getAllPickerDescriptions(param);

                pickerDescDTO = GetPickerDtoFromPickerArray(dtoPickerDes, pickerInfo.OslcDataInput.IsCreateRequestTrue, pickerInfo.Dispatcher);
            }
            catch (OSLCTeamRepositoryException exp)
            {
                pickerDescDTO = HandleAuthentication(exp, workitemRestService, param, pickerInfo.OslcDataInput.IsCreateRequestTrue, pickerInfo.Dispatcher);
            }

            return pickerDescDTO;
        }

        /// <summary>
        /// Returns null on cancel, on an exception or when no picker URL is available. Otherwise it
        /// shows the picker and returns the selected artifacts, as an empty list if the picker was
        /// dismissed.
        /// </summary>
        public static  List<OslcDataResult> ProcessOslcPicker(OslcDataInput oslcDataInput, PickerDescriptionDTO pickerDesc, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return null;
            }

            if (exception != null)
            {
                ExceptionHandler.HandleException(SCMUILibraryResources.FetchArtifacts, SCMUILibraryResources.GeneralFailedMessage, exception);
                return null;
            }

            if (pickerDesc == null || String.IsNullOrEmpty(pickerDesc.Url))
            {
                MessageDialog.Info(null, SCMUILibraryResources.FetchArtifacts, SCMUILibraryResources.ErrorFetchingArtfiactPickerUri);
                return null;
            }

            // In create mode the title is the description's Label, or the OslcRequestTitle
            // resource when Label is null; in select mode it is Title. Width and height go through
            // GetSize, so "640px" becomes 690.
            OSLCPicker oslcPicker = new OSLCPicker(null,
                                                   oslcDataInput.IsCreateRequestTrue ? (pickerDesc.Label != null ?
                                                                       pickerDesc.Label : SCMUILibraryResources.OslcRequestTitle) :   
                                                   pickerDesc.Title, GetSize(pickerDesc.WidthHint),
                                                   GetSize(pickerDesc.HeightHint),
                                                   oslcDataInput.GlobalContextUri);
            oslcPicker.ShowPicker(pickerDesc.Url);

            List<OslcDataResult> oslcDataList = new List<OslcDataResult>();
            if (oslcPicker.DialogResult.GetValueOrDefault() && oslcPicker.SelectedElements != null)
            {
                foreach (OSLCPicker.PickerResult pickerResult in oslcPicker.SelectedElements)
                {
                    // Entries without a URL are dropped, since a link needs a target.
                    if (pickerResult.URL != null)
                    {
                        OslcDataResult oslcResult = new OslcDataResult();
                        oslcResult.LinkLabel = pickerResult.Label;
                        oslcResult.LinkUri = pickerResult.URL;

                        oslcDataList.Add(oslcResult);
                    }
                }
            }
        
            return oslcDataList;
        }

        /// <summary>
        /// A null repository returns at once. Any exception is traced and swallowed, so the caller
        /// never sees a failure here.
        /// </summary>
        public static void SetSessionCookies(ITeamRepository repo)
        {
            try
            {
                if (repo == null)
                {
                    return;
                }

                CookieCollection cookies = GetRepositorySessionCookies(repo);
                if (cookies != null)
                {
                    Uri serverUri = new Uri(repo.ConnectionInfo.RepositoryURI);
                    // Splitting the full URI on its own path leaves scheme, host and port. For a
                    // repository URI whose path is /ccm, parts[0] is everything before /ccm.
                    string[] parts = repo.ConnectionInfo.RepositoryURI.Split(new string[] { serverUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                    string baseUri = parts[0];

                    foreach (Cookie cookie in cookies)
                    {
                        // Only unexpired cookies are written. Each one is set on the base URI, not
                        // on the full repository path.
                        if (!cookie.Expired)
                        {
                            InternetSetCookie(baseUri, cookie.Name, cookie.Value);
                          }
                      }
                  }
              }
              catch (Exception exp)
              {
                RTCTrace.Msg(TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(exp);
              }
          }

          /// <summary>
          /// Tries once and, on AuthenticationRequiredException, reauthenticates silently if
          /// possible or else shows the login UI, then asks again. Exceptions from that second call
          /// leave the method.
          /// </summary>
          public static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
          {
              try
              {
                  CookieCollection cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                  return cookies;
              }
              catch (AuthenticationRequiredException)
              {
                  // do nothing
              }

              if (repository.CanReauthenticate())
              {
                  repository.ReAuthenticate();
              }
              else
              {
                  CommonLoginUtils.Login(null, repository);
              }

              return WebUIUtils.GetRepositorySessionCookies(repository);
          }

          /// <summary>
          /// Looks up WinINet cookies for the URI's base. It widens the URL one path segment at a
          /// time until some cookie data is reported, and returns the data only if it contains a
          /// session cookie; otherwise it returns string.Empty.
          /// </summary>
          public static string GetInternetCookie(string uri)
          {
              int cookieDataSize = 0;
              int segmentindex = 0;
              StringBuilder cookieData = new StringBuilder(cookieDataSize);
              Uri serverUri = new Uri(uri);
              string[] parts = uri.Split(new string[] { serverUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
              string baseUri = parts[0];

              do
              {
                  try
                  {
                      // Any exception from the native call is ignored, and the size decides what
                      // happens next.
                      InternetGetCookie(baseUri, null, cookieData, ref cookieDataSize);
                  }
                  catch (Exception)
                  {}

                  // For segments "/", "a/" and "b/" the loop queries base, then base plus "/",
                  // then base plus "/a/". It appends "b/" and stops once the index reaches the
                  // segment count.
                  if (cookieDataSize == 0)
                  {
                      baseUri += serverUri.Segments[segmentindex++];
                  }
              } while (cookieDataSize < 1 && segmentindex != serverUri.Segments.Length);


              if (cookieDataSize > 0)
              {
              // Second call with a buffer of the reported size to read the data itself.
              cookieData = new StringBuilder(cookieDataSize);
              InternetGetCookie(baseUri, null, cookieData, ref cookieDataSize);
              string cookies = cookieData.ToString();

              if (!string.IsNullOrEmpty(cookies) && cookies.Contains("JSESSION"))
              {
                  return cookieData.ToString();
              }
          }

          return string.Empty;
      }

      /// <summary>
      /// Reads the OAuth URL from a response header of the failed call. It sets the token, secret
      /// and provider taken from it on param, shows the URL in a browser dialog and retries. It
      /// returns null when exp is null, the header decodes to nothing, or the decoded URL does not
      /// split into exactly three pieces on '?'.
      /// </summary>
      public static PickerDescriptionDTO HandleAuthentication(OSLCTeamRepositoryException exp, ICALMFoundationRestService workitemClient, ParmsGetCALMPickerDescription param,
                                              Boolean isShowCreateRequestTrue, Dispatcher dispatcher)
      {
            if (exp == null)
             {
                 return null;
             }

            WebResponse response = exp.httpResponse;
            string webOAuthUri = response.Headers.Get("X-jazz-web-oauth-url");

            // The header value is HTML-unescaped first, then URL-decoded.
            string decodeHtml = System.Web.HttpUtility.UrlDecode(HtmlToStringConverter.Convert(webOAuthUri));
            if (String.IsNullOrEmpty(decodeHtml))
            {
                 return null;
            }

            // Three pieces means the URL carries one nested URL with its own query. In
            // "A?x=1?oauth_token=t&oauth_provider=p", routurl[2] is
            // "oauth_token=t&oauth_provider=p".
            string[] routurl = decodeHtml.Split(new Char[] { '?' });
            if (routurl.Length == 3)
            {
                 string queryString = routurl[2];
                 string[] qsnamevalues = queryString.Split(new Char[] { '&' });
                 // Each name=value pair is split on '='. A duplicate name or a pair with no '='
                 // makes this throw, and that exception leaves the method.
                 Dictionary<String, string> qsdictionary = qsnamevalues.Select(sa => sa.Split(new Char[] { '=' }))
                          .ToDictionary(mapArraay => mapArraay[0], mapArraay => mapArraay[1]);

                 if (qsdictionary.ContainsKey("oauth_token"))
                     param.oauth_token = qsdictionary["oauth_token"];
                 if (qsdictionary.ContainsKey("request_token_secret"))
                     param.request_token_secret = qsdictionary["request_token_secret"];
                 if (qsdictionary.ContainsKey("oauth_provider"))
                     param.oauth_provider = System.Web.HttpUtility.UrlDecode(qsdictionary["oauth_provider"]);

           try
           {
               string allCookies = null;
               // With no provider, "undefined" is sent, the cookie lookup is skipped and the full
               // header URL is shown.
               if (string.IsNullOrEmpty(param.oauth_provider))
               {
                   param.oauth_provider = "undefined";
               }
               else
               {
                   allCookies = GetInternetCookie(param.oauth_provider);
               }

               // If the provider already holds a session cookie, the outer URL is joined directly
               // to the inner query, skipping the middle piece. Otherwise the full URL is opened.
               if(!string.IsNullOrEmpty(allCookies))
               {
                   string oauthUri = routurl[0] + "?" + routurl[2];
                   OslcUtil.GetAuthenticatedUri(dispatcher, oauthUri);
               }
               else
               {
                   OslcUtil.GetAuthenticatedUri(dispatcher, webOAuthUri);
               }
               var dtoPickerDes = workitemClient.getAllPickerDescriptions(param);

               return OslcUtil.GetPickerDtoFromPickerArray(dtoPickerDes, isShowCreateRequestTrue, dispatcher);
           }
           catch (OSLCTeamRepositoryException)
           {
               OslcUtil.GetAuthenticatedUri(dispatcher, webOAuthUri);
               var dtoPickerDes = workitemClient.getAllPickerDescriptions(param);

               return OslcUtil.GetPickerDtoFromPickerArray(dtoPickerDes, isShowCreateRequestTrue, dispatcher);
           }

       }
       else
       {
           return null;
       }
          }

          /// <summary>
          /// Dispatcher.Invoke is synchronous, so this returns only after the browser dialog
          /// closes. The cookie that ShowPickerInUiThread returns is discarded here.
          /// </summary>
          public static void  GetAuthenticatedUri(Dispatcher d, string oauthUri)
          {
              ThreadStart authUi = delegate()
              {
                  ShowPickerInUiThread(oauthUri);
              };
              d.Invoke(DispatcherPriority.Input, authUi);
          }

          /// <summary>
          /// Must run on the dispatcher thread because it creates and shows a dialog. It returns
          /// the dialog's ResultCookie after show returns.
          /// </summary>
          public static string ShowPickerInUiThread(string oauthUri)
          {
              WebBrowserDialog webbrowser = new WebBrowserDialog();
              webbrowser.show(oauthUri);

              return webbrowser.ResultCookie;
          }

        /// <summary>
        /// Keeps only descriptions whose PickerType is "CREATION" in create mode or "SELECTION"
        /// otherwise. A single match is returned directly, several make the user choose on the
        /// dispatcher thread, and none gives null.
        /// </summary>
        public static PickerDescriptionDTO GetPickerDtoFromPickerArray(IEnumerable<PickerDescriptionDTO> descriptionDto, Boolean isShowCreateRequestTrue, Dispatcher dispatcher)
        {
            if (isShowCreateRequestTrue)
            {
                List<PickerDescriptionDTO> createRequestList = descriptionDto.Where(dto => dto.PickerType.Equals("CREATION")).ToList();

                if(createRequestList.Count>1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(createRequestList.Count);
                    PickerDescriptionDTO pickerDto = null;
                    items.AddRange(createRequestList.Select(item => new SelectionListItem(item.Label, item)));
                    // The choice is made through Dispatcher.Invoke because this can run off the UI
                    // thread, and pickerDto is read after the synchronous Invoke returns.
                    ThreadStart changeRequestType = delegate() { pickerDto = GetChangeRequestType(items); };
                    dispatcher.Invoke(DispatcherPriority.Input, changeRequestType);
                    return pickerDto;
                }
                else if (createRequestList.Count == 1)
                {
                    return createRequestList[0];
                }
            }
            else
            {
                List<PickerDescriptionDTO> artifactSelectionList = descriptionDto.Where(dto => dto.PickerType.Equals("SELECTION")).ToList();

                if (artifactSelectionList.Count > 1)
                {
                    List<SelectionListItem> items = new List<SelectionListItem>(artifactSelectionList.Count);
                    PickerDescriptionDTO pickerDto = null;
                    items.AddRange(artifactSelectionList.Select(item => new SelectionListItem(item.Label, item)));
                    ThreadStart changeRequestType = delegate() { pickerDto = GetChangeRequestType(items); };
                    dispatcher.Invoke(DispatcherPriority.Input, changeRequestType);
                    return pickerDto;
                }
                else if (artifactSelectionList.Count == 1)
                {
                    return artifactSelectionList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the picker descriptions as a list and returns the chosen one, or null if the user
        /// cancels or selects nothing. It is called through Dispatcher.Invoke.
        /// </summary>
        public static PickerDescriptionDTO GetChangeRequestType( List<SelectionListItem> items )
        {
            SimpleSelectionDialog dialog = new SimpleSelectionDialog(null, SCMUILibraryResources.SelectRequestType, items, 300, 300);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult.GetValueOrDefault() && dialog.GetSelectedItem() != null)
            {
                return dialog.GetSelectedItem().Handle as PickerDescriptionDTO;
            }
            return null;
        }

        /// <summary>
        /// Parses a pixel hint and adds 50. "640px" gives 690, while null, empty, a value without
        /// "px" or an unparsable number gives 550.
        /// </summary>
        public static int GetSize(string size)
          {
              int height = 500;
              if (!string.IsNullOrEmpty(size) && size.EndsWith("px"))
              {
                  if (!int.TryParse(size.Substring(0, size.Length - 2), out height))
                  {
                      // A failed TryParse leaves 0 in height, so the default is restored. For
                      // example, "abcpx" gives 550, not 50.
                      height = 500;
                  }
              }
              return height + 50;
          }
    }
}
