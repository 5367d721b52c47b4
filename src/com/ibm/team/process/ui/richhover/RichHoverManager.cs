/*
 * Fetches preview ("rich hover") data for artifact links, caches it, and shows it in a hover
 * window. For a link in a logged-in managed repository, the manager first asks the repository's
 * compact-rendering service. If that returns nothing or signals that authentication is needed, it
 * fetches the link directly over HTTP, either as is or through the repository's proxy endpoint.
 * That path can open a browser dialog on the UI thread to obtain a session cookie. Cookies, OAuth
 * parameter strings and the keys that need the proxy are kept in memory, keyed by the token
 * returned from the auth check, and parsed previews are cached per link. RichHoverUtil is the
 * static entry point: it calls the shared manager and keeps at most one hover window open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;

using com.ibm.team.process.ui.web;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.foundation.ui.client;

using System.Web;
using System.Threading;

namespace com.ibm.team.process.ui.richhover
{
    class RichHoverManager
    {

        /// <summary>
        /// Carries a link's inputs into a background worker and carries its result back through the
        /// completion callback. GetHoverData reads response after the blocking run returns.
        /// </summary>
        private class HoverResponse 
        {
            public string linkURL;
            public string response;
            public string repoURL;
            /// <summary>
            /// Dispatcher of the calling UI thread. GetHoverString uses it to show the sign-in
            /// browser dialog on that thread.
            /// </summary>
            public Dispatcher currentDispatcher;
            /// <summary>
            /// Key produced by AuthRequired. It indexes cookieMap, oauthMap and proxyUriList, so
            /// when it is null or empty none of that state is read or stored.
            /// </summary>
            public string OAuthToken;
        }
        private static readonly Object createLock = new Object();

        private const string CONTENT_TYPE = "application/x-www-form-urlencoded";
        private const string METHOD = "GET";
        /// <summary>
        /// Requests either compact format. IsHoverData later looks for these same content types in
        /// the response header text.
        /// </summary>
        private const string ACCEPT_HEADER = "application/x-oslc-compact+xml,application/x-jazz-compact-rendering";
        private const string OAUTH_KEY = "X-jazz-web-oauth-url";
        private const string OSLC_Version_STRING = "oslc-core-version";
        private const string OSLC_Version_Numer = "2.0";
        /// <summary>
        /// Body that MakeRequest returns for an HTTP 401, with status set to Success, so callers
        /// can tell an authentication challenge from a failed request.
        /// </summary>
        private const string RETRY = "--RETRY--";
        /// <summary>
        /// Matched as a substring of the header text built by ConvertResponseToString, whose lines
        /// have the form "name: value ".
        /// </summary>
        public const string RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg: authrequired";
        private const string CONTENT_HEADER_TYPE_OSLC = "application/x-oslc-compact+xml";
        private const string CONTENT_HEADER_TYPE_CR = "application/x-jazz-compact-rendering";
        

        private static RichHoverManager instance;

        /// <summary>
        /// Session cookie captured by the browser dialog, one per token key. It is kept in memory
        /// for the life of the process.
        /// </summary>
        private readonly IDictionary<string, string> cookieMap;
        /// <summary>
        /// Query string of OAuth parameters appended to proxy URLs, per token key. An empty value
        /// tells GetOAuthTokens to rebuild it from the next response URI.
        /// </summary>
        private readonly IDictionary<string, string> oauthMap;
        /// <summary>
        /// Parsed previews per link URL. An entry is rechecked with ValidateHoverData before reuse
        /// and removed if it fails.
        /// </summary>
        private readonly IDictionary<string, RichHoverData> hoverDataMap;

        /// <summary>
        /// Token keys for which a direct request ended at the same URL it started from, so later
        /// requests for that key go through the repository proxy.
        /// </summary>
        private readonly List<string> proxyUriList;

        /// <summary>
        /// Creates the single shared manager lazily. The lock keeps two threads from each
        /// constructing one.
        /// </summary>
        public static RichHoverManager GetInstance()
        {
            lock (RichHoverManager.createLock)
            {
                if (instance == null)
                {
                    instance = new RichHoverManager();
                }
            }
            return instance;
        }

        private RichHoverManager()
        {
            this.cookieMap = new Dictionary<string, string>();
            this.oauthMap = new Dictionary<string, string>();
            this.proxyUriList = new List<string>();
            this.hoverDataMap = new Dictionary<string, RichHoverData>();
        }
    
        /// <summary>
        /// Batches all links into one compact-render request. For example, links {"a b", "c"}
        /// become "uri=a+b&amp;uri=c". Returns null when there are no links, when the repository is
        /// unknown or logged out, when the response is empty, or when any exception occurs; an
        /// exception is only traced.
        /// </summary>
        public JSONObject GetHoverJson(string repoURL, string[] links, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try {
                if (links != null && links.Length > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < links.Length; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append("&");
                        }
                        sb.Append("uri=" + HttpUtility.UrlEncode(links[i], Encoding.UTF8));
                    }

                    ITeamRepository repository = FindRepository(repoURL);
                    if (repository != null)
                    {
                        ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                        ICompactRenderingContentService crService = sim.GetCompactRenderingInterface<ICompactRenderingContentService>();

                        string response = crService.postCompactRender(sb.ToString());                  
                        if (!string.IsNullOrEmpty(response))
                        {
                            // The as-cast yields null when the response parses but its top level
                            // is not a JSON object.
                            return(JSONObject.ParseAny(new StringReader(response)) as JSONObject);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error fetching hover data " + e);
            }
            finally
            {
                // Runs on every path, including the early return and the exception path, so the
                // monitor is always closed.
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// A cached entry is returned only while it still has a preview; otherwise it is dropped
        /// and the link is fetched again. Returns null when the repository is not managed or not
        /// logged in.
        /// </summary>
        internal RichHoverData GetHoverData(String repoURL, String linkUrl)
        {
            RichHoverData hoverData = null;
            if (this.hoverDataMap.TryGetValue(linkUrl, out hoverData))
            {
                hoverData = ValidateHoverData(hoverData);
                if (hoverData != null)
                {
                    return hoverData;
                }
                this.hoverDataMap.Remove(linkUrl);
            }

            HoverResponse obj = new HoverResponse() 
            { 
                linkURL = linkUrl, 
                repoURL = repoURL
            };

            ITeamRepository repo = FindRepository(repoURL);
            if (repo == null)
            {
                return null;
            }
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, repo.ConnectionInfo.RepositoryURI);
            OperationRunner<HoverResponse, string> runner = new OperationRunner<HoverResponse, string>(viewer);
            // Blocking, so obj.response has already been filled in by
            // WorkerCompletedCompactRendering when Run returns.
            runner.IsBlocking = true;
            runner.Run(WorkerRunGetCompactRendering, obj, WorkerCompletedCompactRendering);

            string proxyToken = null;
            // Second pass, used when the service returned nothing or asked for authentication.
            // When the response is empty, AuthRequired is not called and proxyToken stays null, so
            // GetHoverString runs without any cookie or proxy state.
            if (string.IsNullOrEmpty(obj.response) || AuthRequired(obj.response, linkUrl, out proxyToken))
            {
                obj = new RichHoverManager.HoverResponse()
                {
                    linkURL = linkUrl,
                    repoURL = repoURL,
                    currentDispatcher = Dispatcher.CurrentDispatcher,
                    OAuthToken = proxyToken
                };                

                viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, repo.ConnectionInfo.RepositoryURI);
                runner = new OperationRunner<HoverResponse, string>(viewer);
                runner.IsBlocking = true;
                runner.Run(GetHoverString, obj, WorkerCompletedCompactRendering);

                // The direct fetch returns the resource's own body, which is parsed as XML rather
                // than compact-rendering JSON.
                hoverData = ParseResponseXML(obj.response);
            }            
            else if (!string.IsNullOrEmpty(obj.response))
            {
                hoverData = ParseResponse(obj.response, linkUrl);
            }

            if (hoverData != null)
            {
                // Only results with a preview are cached, so a failed lookup is tried again on the
                // next hover.
                this.hoverDataMap[linkUrl] = hoverData;
            }
            return hoverData;
        }

        /// <summary>
        /// Runs on the operation runner's worker thread. It tries, in order: a stored cookie; then
        /// a plain request, or a proxy request if this key is in proxyUriList; and finally a
        /// browser sign-in on the UI thread followed by one more request with the new cookie. The
        /// body is returned only when the response headers show a compact content type; otherwise
        /// the result is null.
        /// </summary>
        private string GetHoverString(HoverResponse argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try
            {
                string response = null;
                string responseURI;
                WebExceptionStatus status;
                string oAuthURL;
                // Computed once here. It can switch to true below when a direct request lands back
                // on the link itself.
                bool shouldUseProxyUri = ShouldUseProxyUri(argument.OAuthToken);
                ITeamRepository repository = FindRepository(argument.repoURL);

                string responseString = null;

                // If there is a cookie that exists, then all is good, attempt to re-use it
                string cookie = null;
                // A cookie exists only after an earlier sign-in stored one under this key.
                if (!string.IsNullOrEmpty(argument.OAuthToken) && cookieMap.ContainsKey(argument.OAuthToken))
                {
                    cookie = cookieMap[argument.OAuthToken];
                }

                if (!string.IsNullOrEmpty(cookie))
                {
                    if (shouldUseProxyUri)
                    {
                        string oAuthTokens = null;
                        if (oauthMap.TryGetValue(argument.OAuthToken, out oAuthTokens))
                        {
                            // Use ProxyURI
                            responseString = MakeRequest(repository, GetProxyURL(argument.repoURL, argument.linkURL + oAuthTokens), out response, out responseURI, out status, out oAuthURL, cookie);
                        }
                    }
                    else
                    {
                        // Just try to access
                        responseString = MakeRequest(repository, argument.linkURL, out response, out responseURI, out status, out oAuthURL, cookie);
                    }
                    if (IsHoverData(response))
                    {
                        return responseString;
                    }
                    // A RETRY (401) means the stored cookie no longer works, so control falls
                    // through to a fresh request and sign-in. Any other result that is not hover
                    // data ends the attempt.
                    if (!RETRY.Equals(responseString))
                    {
                        return null;
                    }
                }

                if (!shouldUseProxyUri)
                {
                    responseString = MakeRequest(repository, argument.linkURL, out response, out responseURI, out status, out oAuthURL, null);
                    // Redirect handling runs only for a 401 or an auth-required header, and only
                    // when a response URI was reported.
                    if (!string.IsNullOrEmpty(responseString) && !string.IsNullOrEmpty(responseURI) && (RETRY.Equals(responseString) || (response.Contains(RESPONSE_AUTH_MSG_KEY))) && status == WebExceptionStatus.Success)
                    {

                        // The sign-in target becomes the URL from the X-jazz-web-oauth-url header
                        // when the server sent one.
                        if (!string.IsNullOrEmpty(oAuthURL))
                        {
                            responseURI = oAuthURL;
                        }

                        else if (string.Equals(argument.linkURL, responseURI))
                        {
                            // The request was not redirected elsewhere, so the link is requested
                            // again through the repository proxy. This key is then recorded so
                            // later calls use the proxy straight away.
                            string proxyURL = GetProxyURL(argument.repoURL, argument.linkURL);

                            responseString = MakeRequest(repository, proxyURL, out response, out responseURI, out status, out responseURI, null);

                            AddToProxyUriList(argument.OAuthToken);
                            shouldUseProxyUri = true;
                        }
                    }
                }
                else
                {
                    // Should Use Proxy URI
                    string proxyURL = GetProxyURL(argument.repoURL, argument.linkURL);

                    responseString = MakeRequest(repository, proxyURL, out response, out responseURI, out status, out oAuthURL, null);
                }

                // This success path returns without any user interaction.
                if (status == WebExceptionStatus.Success && !string.IsNullOrEmpty(responseString) &&
                    IsHoverData(response))
                {
                    return responseString;
                }

                // Access will be denied. Attempt to procure an auth token by redirecting to the response uri that the authentication framework understands
                if (string.IsNullOrEmpty(responseURI))
                {
                    // With no URI to send the user to, sign-in is impossible.
                    return null;
                }

                // This process will require user intervention and would need to happen in the UI thread but
                // we still need the processing to run in the operation runner so it needs to wait until it finishes
                cookie = null;
                // Invoke blocks this worker until the delegate finishes on the UI thread, so
                // cookie is set when the call returns.
                argument.currentDispatcher.Invoke((DispatcherPriority.Input), (ThreadStart)delegate()
                {
                    cookie = showPickerInUIThread(responseURI);
                    return;
                });

                // The dialog produced no cookie, so the attempt ends.
                if (string.IsNullOrEmpty(cookie))
                {
                    return null;
                }

                // Store these in memory for now (until shutdown)
                if (!string.IsNullOrEmpty(argument.OAuthToken))
                {
                    cookieMap[argument.OAuthToken] = cookie;
                    // The empty entry makes GetOAuthTokens below build the parameter string from
                    // responseURI instead of reusing an old one.
                    oauthMap[argument.OAuthToken] = String.Empty;
                }

                if (shouldUseProxyUri)
                {
                    // GetOAuthTokens extracts oauth_token, request_token_secret and oauth_provider
                    // from the sign-in URI and caches them with the cookie under this key.
                    string oAuthTokens = GetOAuthTokens(argument.OAuthToken, responseURI, cookie);
                    responseString = MakeRequest(repository, GetProxyURL(argument.repoURL, argument.linkURL + oAuthTokens), out response, out responseURI, out status, out oAuthURL, cookie);
                }
                else
                {
                    // Just try to access again with the cookie
                    responseString = MakeRequest(repository, argument.linkURL, out response, out responseURI, out status, out oAuthURL, cookie);
                }

                // A response that is not a compact rendering, such as another sign-in page, is
                // discarded.
                if (!IsHoverData(response))
                {
                    responseString = null;
                }

                return responseString;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void AddToProxyUriList(string oAuthToken)
        {
            // Empty keys and duplicates are not added.
            if (!string.IsNullOrEmpty(oAuthToken) && !this.proxyUriList.Contains(oAuthToken))
            {
                this.proxyUriList.Add(oAuthToken);
            }
        }

        private bool ShouldUseProxyUri(string oAuthToken)
        {
            return !string.IsNullOrEmpty(oAuthToken) && this.proxyUriList.Contains(oAuthToken);
        }

        /// <summary>
        /// The argument is the header text from ConvertResponseToString, so this in effect checks
        /// the Content-Type line for either compact format.
        /// </summary>
        private static bool IsHoverData(string hoverString)
        {            
            return !string.IsNullOrEmpty(hoverString) && (hoverString.Contains(CONTENT_HEADER_TYPE_OSLC) || hoverString.Contains(CONTENT_HEADER_TYPE_CR)); 
        }

        /// <summary>
        /// Returns null for empty input. An authentication challenge yields a placeholder with only
        /// RequiresAuthentication set. Otherwise the result is the parsed data, which is null when
        /// it has no preview.
        /// </summary>
        public static RichHoverData CreateHoverData(string hoverJson, string linkUrl)
        {
            RichHoverData hoverData = null;
            if (!string.IsNullOrEmpty(hoverJson))
            {
                string proxyToken;
                if (RichHoverManager.AuthRequired(hoverJson, linkUrl, out proxyToken))
                {
                    hoverData = new RichHoverData()
                    {
                        RequiresAuthentication = true
                    };
                }
                else
                {
                    hoverData = ParseResponse(hoverJson, linkUrl);
                }
            }

            return hoverData;
        }

        /// <summary>
        /// Same rules as the string overload, for JSON that is already parsed, such as one entry of
        /// a batched GetHoverJson result passed in through RichHoverUtil.GetHoverData.
        /// </summary>
        internal RichHoverData CreateHoverData(JSONObject hoverJson, string linkUrl)
        {
            RichHoverData hoverData = null;
            if (hoverJson != null)
            {
                string proxyToken;
                if (RichHoverManager.AuthRequired(hoverJson, linkUrl, out proxyToken))
                {
                    hoverData = new RichHoverData()
                    {
                        RequiresAuthentication = true
                    };
                }
                else
                {
                    hoverData = ParseResponse(hoverJson, linkUrl);
                }
            }

            return hoverData;
        }

        /// <summary>
        /// First-pass worker: returns the compact-render response for one link, or null when the
        /// repository is not found or not logged in.
        /// </summary>
        private static string WorkerRunGetCompactRendering(HoverResponse argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try {
                ITeamRepository repository = FindRepository(argument.repoURL);
                if (repository != null)
                {
                    return RichHoverManager.GetCompactRenderingData(repository, argument.linkURL);
                }
                return null;
            }
            finally 
            {
                monitor.Done();
            }
        }

        static private string GetCompactRenderingData(ITeamRepository repo, string linkUrl)
        {
            // Need to provide context slightly different here because we cannot guarantee that it's the correct repository.
            ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            ICompactRenderingContentService crService = sim.GetCompactRenderingInterface<ICompactRenderingContentService>();
            // The body is the single form field "uri", holding the UTF-8 URL-encoded link.
            return crService.postCompactRender(string.Format("uri={0}", HttpUtility.UrlEncode(linkUrl, Encoding.UTF8)));            
        }

        private static void WorkerCompletedCompactRendering(HoverResponse argument, string result, bool iscanceled, System.Exception exception)
        {
            // Cleared first so a failed or cancelled run leaves null, which GetHoverData treats as
            // a reason for the second pass.
            argument.response = null;
            if (exception != null || iscanceled)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problem fetching compact rendering data" + exception);
                return;
            }
            if (!string.IsNullOrEmpty(result))
            {
                argument.response = result;
            }
        }

        // Delegating to the ResourcePreviewParser class now.
        private static bool AuthRequired(string response, string linkUrl, out string token)
        {
            return ResourcePreviewParser.AuthRequired(response, linkUrl, out token);
        }

        private static bool AuthRequired(JSONObject response, string linkUrl, out string token)
        {
            return ResourcePreviewParser.AuthRequired(response, linkUrl, out token);
        }

        private RichHoverData ParseResponseXML(string response)
        {
            // The XML result goes through the same preview check as the JSON path.
            return ValidateHoverData(ResourcePreviewParser.ParseResponseXML(response));
        }

        private static RichHoverData ParseResponse(string response, string linkUrl)
        {
            RichHoverData hoverData = null;            
            if (!string.IsNullOrEmpty(response))
            {
                // The JSON parse runs before the try block in the JSONObject overload, so a parse
                // exception is not caught here.
                JSONObject previewJSON = JSONObject.ParseAny(new StringReader(response)) as JSONObject;
                hoverData = ParseResponse(previewJSON, linkUrl);
            }
            return hoverData;
        }

        private static RichHoverData ParseResponse(JSONObject hoverJson, string linkUrl)
        {
            try
            {
                return ValidateHoverData(ResourcePreviewParser.ParseCompactRenderingJson(hoverJson, linkUrl));
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error parsing hover JSON " + e);
            }
            return null;
        }

        private static RichHoverData ValidateHoverData(RichHoverData hoverData)
        {
            // Data counts only if at least one of SmallPreview and LargePreview is non-empty.
            if (hoverData == null || (string.IsNullOrEmpty(hoverData.SmallPreview) && string.IsNullOrEmpty(hoverData.LargePreview)))
            {
                hoverData = null;
            }

            return hoverData;
        }

        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repo;
            // The URL must belong to a managed repository that is currently logged in; otherwise
            // null is returned and the caller stops.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo) &&
                repo != null &&
                repo.State == TeamRepositoryState.LOGGED_IN)
            {                
                return repo;
            }

            return null;
        }

        private static string GetProxyURL(string repoUrl, string linkUlr)
        {
            if (repoUrl.EndsWith("/"))
            {
                return string.Format("{0}proxy?uri={1}", repoUrl, linkUlr);
            } 
            return string.Format("{0}/proxy?uri={1}", repoUrl, linkUlr);
        }

        // Create a request and get a response from the server that's being returned
        private static string MakeRequest(ITeamRepository repository, string linkURI, out string header, out string reponseUri, out WebExceptionStatus status, out string oAuthURL, string cookie)
        {
            status = WebExceptionStatus.ConnectFailure;
            string result = string.Empty;
            header = string.Empty;
            reponseUri = string.Empty;
            oAuthURL = string.Empty;

            try
            {
                HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(linkURI);
                request.Headers[OSLC_Version_STRING] = OSLC_Version_Numer;
                // Up to 4 redirects are followed, and ResponseUri reports the final target, which
                // GetHoverString compares with the link.
                request.MaximumAutomaticRedirections = 4;
                // This limit is measured in kilobytes.
                request.MaximumResponseHeadersLength = 4;
                request.Method = METHOD;               
                // No timeout is set, so the call, and the blocking runner above it, waits for the
                // server.
                request.Timeout = Timeout.Infinite;                
                
                request.Accept = ACCEPT_HEADER;
                request.ContentType = CONTENT_TYPE;
                request.PreAuthenticate = true;

                request.Headers["X-Requested-With"] = "XMLHttpRequest";
                request.Headers.Set("X-com-ibm-team-configuration-versions", com.ibm.team.foundation.core.client.ClientVersion.GetClientVersionHeaderValue());                
                request.UserAgent = "RTC_VS_Client spnego-enabled";

                // Three credential modes: a cookie from the browser dialog, the repository login
                // for the repository's own host, or empty credentials for any other host.
                if (!string.IsNullOrEmpty(cookie))
                {
                    request.Headers["Cookie"] = cookie;
                    // The CSRF header carries the JSESSIONID value taken from the cookie string.
                    string jessionID = GetJessionId(cookie);
                    if (!string.IsNullOrEmpty(jessionID))
                    {
                        request.Headers["X-Jazz-CSRF-Prevent"] = jessionID;
                    }
                }
                else if (repository != null && IsRepositoryUri(repository, linkURI))
                {
                    // The stored login name and password from the connection info, plus the
                    // current session's cookie container.
                    ICredentials myNetworkCredentials = new NetworkCredential(repository.ConnectionInfo.LoginDisplayName, 
                        repository.ConnectionInfo.Password);
                    request.Credentials = myNetworkCredentials;

                    WebHeaderCollection headers = new WebHeaderCollection();
                    headers.Add(HttpRequestHeader.Authorization, "Basic");
                    request.Headers.Add(headers);
                    RepositoryHttpSession sessionCookie = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                    request.CookieContainer = sessionCookie.CC;
                }
                else
                {
                    // Other hosts get empty credentials and a fresh cookie container, so no
                    // repository session data is sent to them.
                    request.Credentials = new NetworkCredential();
                    WebHeaderCollection headers = new WebHeaderCollection();
                    headers.Add(HttpRequestHeader.Authorization, "Basic");
                    request.Headers.Add(headers);
                    request.CookieContainer = new CookieContainer();
                }

                // The callback is process-wide, so it is added only for the duration of this
                // request and removed in the finally block.
                ServicePointManager.ServerCertificateValidationCallback += customXertificateValidation;
                RepositoryUtils.SetSecurityProtocol();
                
                // For a successful status the headers are read before the body stream, and both
                // are read before the response is closed.
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                if (response != null)
                {
                    status = WebExceptionStatus.Success;
                    reponseUri = response.ResponseUri.ToString();
                    header = ConvertResponseToString(response, out oAuthURL);
                    Stream stream = response.GetResponseStream();
                    if (stream != null)
                    {
                        StreamReader reader = new StreamReader(stream);
                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                    response.Close();
                }
                return result;
            }
            catch (WebException we)
            {
                if (we.Response is HttpWebResponse)
                {
                    HttpWebResponse temp = we.Response as HttpWebResponse;
                    // A 401 becomes an authentication challenge: status Success, a RETRY body, and
                    // the challenge's headers and URI captured for sign-in.
                    if (temp.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        status = WebExceptionStatus.Success;
                        header = ConvertResponseToString(we.Response, out oAuthURL);
                        result = RETRY;
                        reponseUri = we.Response.ResponseUri.ToString();
                    }
                    else
                    {
                        status = WebExceptionStatus.ConnectFailure;
                        result = result + "ERROR: " + we.Message;
                    }
                    temp.Close();
                }
                else
                {
                    status = WebExceptionStatus.ConnectFailure;
                    result = result + "ERROR: " + we.Message;
                }
            }
            catch (System.Exception e)
            {
                status = WebExceptionStatus.ConnectFailure;
                result = result + "ERROR: " + e.Message;
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= customXertificateValidation;
            }
            return result;
        }

        private static bool IsRepositoryUri(ITeamRepository repository, string linkURI)
        {
            Uri repoUri;
            Uri target;
            return Uri.TryCreate(repository.ConnectionInfo.RepositoryURI, UriKind.Absolute, out repoUri)
                && Uri.TryCreate(linkURI, UriKind.Absolute, out target)
                && Uri.Compare(repoUri, target, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static string GetJessionId(string cookie)
        {
            // For example, "a=1; JSESSIONID=XYZ; b=2" gives "XYZ". The result is null when the
            // cookie is empty or has no JSESSIONID part.
            if (!string.IsNullOrEmpty(cookie))
            {
                string[] cookies = cookie.Split(';');
                foreach (string c in cookies)
                {
                    if (!string.IsNullOrEmpty(c) && c.Trim().StartsWith("JSESSIONID="))
                    {
                        return c.Trim().Substring("JSESSIONID=".Length);
                    }
                }
            }
            return null;
        }

        private static bool customXertificateValidation(System.Object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // A certificate is accepted only when the platform reported no SSL policy errors.
            return error == SslPolicyErrors.None;
        }


        // Call the picker page within the dialog in the UI thread
        static string showPickerInUIThread(string oauthUri)
        {
            // ResultCookie is read as soon as show returns, and that value is returned to
            // GetHoverString.
            WebBrowserDialog web = new WebBrowserDialog();
            web.show(oauthUri);
            return web.ResultCookie;
        }

        /// <summary>
        /// Builds "&amp;oauth_token=..&amp;request_token_secret=..&amp;oauth_provider=.." from the
        /// decoded response URI. If oauth_provider is absent it is given the value "undefined". The
        /// result is cached per authority only when there is an authority and both the cookie and
        /// the token string are non-empty.
        /// </summary>
        private string GetOAuthTokens(string authorityURI, string responseUri, string cookie)
        {
            string oAuthTokens;
            // Cached parameters are reused only when they exist and are non-empty. A missing or
            // empty entry is removed and rebuilt.
            if (authorityURI == null || !oauthMap.TryGetValue(authorityURI, out oAuthTokens) || string.IsNullOrEmpty(oAuthTokens))
            {
                if (authorityURI != null)
                {
                    oauthMap.Remove(authorityURI);
                }

                // OAuth tokens are contained in the query string of the response
                responseUri = System.Web.HttpUtility.UrlDecode(responseUri, Encoding.UTF8);

                // Get the response uri query string
                string[] toks = responseUri.Substring(responseUri.IndexOf('?') + 1).Split('&');
                // With no '?' in the URI, IndexOf gives -1 and the whole string is split. Pieces
                // without '=' are skipped, and a repeated key keeps its last value. For example,
                // "x?oauth_token=t&request_token_secret=s" gives
                // "&oauth_token=t&request_token_secret=s&oauth_provider=undefined".
                Dictionary<string, string> queryList = new Dictionary<string, string>();
                foreach (string tok in toks)
                {
                    string[] keyValue = tok.Split(new char[] { '=' }, 2);
                    if (keyValue.Length == 2)
                    {
                        queryList[keyValue[0]] = keyValue[1];
                    }
                }

                StringBuilder sb = new StringBuilder();
                if (queryList.ContainsKey("oauth_token"))
                {
                    sb.Append(String.Format("&{0}={1}", "oauth_token", queryList["oauth_token"]));
                }
                if (queryList.ContainsKey("request_token_secret"))
                {
                    sb.Append(String.Format("&{0}={1}", "request_token_secret", queryList["request_token_secret"]));
                }
                if (queryList.ContainsKey("oauth_provider"))
                {
                    sb.Append(String.Format("&{0}={1}", "oauth_provider", queryList["oauth_provider"]));
                }
                else
                {
                    sb.Append(String.Format("&{0}={1}", "oauth_provider", "undefined"));
                }

                oAuthTokens = sb.ToString();
                if (authorityURI != null && !string.IsNullOrEmpty(cookie) && !string.IsNullOrEmpty(oAuthTokens))
                {
                    this.cookieMap[authorityURI] = cookie;
                    this.oauthMap[authorityURI] = oAuthTokens;
                }
            }
            return oAuthTokens;
        }

        // Takes the first portion of the response header which is important for authentication info and converts it to a string from response object
        private static string ConvertResponseToString(WebResponse response, out string oAuthURL)
        {
            string header = string.Empty;
            oAuthURL = string.Empty;
            // Each header adds a line such as "Content-Type: application/x-jazz-compact-rendering
            // \r\n". This is the text that IsHoverData and the auth-required check search.
            foreach (string key in response.Headers.Keys)
            {
                if (OAUTH_KEY.Equals(key))
                {
                    oAuthURL = response.Headers[key];
                }
                header += string.Format("{0}: {1} \r\n", key, response.Headers[key]);
            }
            header += "\r\n"; // Adding this break should indicate the data portion of the response
            return header;
        }
    }
    /// <summary>
    /// Static entry points that let UI code fetch previews and show them, without holding the
    /// manager directly.
    /// </summary>
    public class RichHoverUtil {

        /// <summary>
        /// The single open hover window; opening a new hover closes this one first.
        /// </summary>
        private static RichHoverWindow hWindow;

        public static RichHoverData ShowHover(ITeamRepository repository, string urlLink, string iconUrl, string title, Point startUpLoc)
        {
            // Returns null without fetching when the repository is missing or logged out. A hover
            // window is shown only when data was found.
            if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
            {
                return null;
            }

            RichHoverData hoverData = RichHoverManager.GetInstance().GetHoverData(repository.ConnectionInfo.RepositoryURI, urlLink);            
            
            ShowHover(hoverData, startUpLoc);            

            return hoverData;
        }

        public static void ShowHover(RichHoverData hoverData, Point startUpLoc)
        {
            // Null data leaves any existing window untouched.
            if (hoverData != null)
            {
                if (hWindow != null)
                {
                    hWindow.CloseHover();
                    hWindow = null;
                }
                hWindow = new RichHoverWindow();
                hWindow.OpenURL(hoverData, startUpLoc);               
            }
        }

        public static JSONObject GetHoverData(ITeamRepository repository, string[] links, IProgressMonitor monitor)
        {
            // 80 of the 100 work units go to the batched fetch. The result is null when the
            // repository is logged out or there are no links.
            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);
            try
            {                
                if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN || links == null || links.Length == 0)
                {
                    return null;
                }

                return RichHoverManager.GetInstance().GetHoverJson(repository.ConnectionInfo.RepositoryURI, links, new SubProgressMonitor(monitor, 80));
            }
            finally 
            {
                monitor.Done();
            }
        }

        public static RichHoverData GetHoverData(JSONObject hoverJson, String linkUrl)
        {
            // Converts one link's entry from a batched JSON result using the shared manager.
            return RichHoverManager.GetInstance().CreateHoverData(hoverJson, linkUrl);
        }
    }
}
