/*
 * Sends GET and POST requests to a repository over HttpWebRequest and wraps each reply in
 * ServerResponse. A request is built from a URI and encoded parameters, given headers, credentials
 * chosen by the repository's authentication type, and a session-wide cookie container. SendRequest
 * then sends it while a thread-pool wait polls the progress monitor and aborts the request on
 * cancel. WebExceptions become repository exceptions, and a 401 that carries WWW-Authenticate is
 * re-sent through a manual redirect loop. Challenge probes the server root to detect Bearer or
 * Negotiate authentication.
 */
using System;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Text;
using System.Web;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.repository.service.transport.http.resources;
using System.Diagnostics;

namespace com.ibm.team.repository.service.transport.http
{
    /// <summary>  Iternal utility package for communication with the RTC repository via HTTP. </summary>
    public class RepositoryHttpSession
    {
        #region Private Constants

        private const int DEFAULT_TIMEOUT = 500;

        /// <summary>
        /// Caps how many Location hops RedirectRequest follows after its first re-sent request;
        /// that first re-send is not counted.
        /// </summary>
        private const int MAX_REDIRECTS = 20;

        /// <summary>
        /// If this header is present on a 401 reply, HandleProtocolErrors re-sends the request
        /// through RedirectRequest instead of failing.
        /// </summary>
        private const string WWW_Authenticate = "WWW-Authenticate";

        #endregion

        #region Private Fields

        //HTTP Cookie Container
        private CookieContainer cc;

        //{@link TeamRepository} object which has logged in the RTC repository,
        //through which this session receives repository connection information.
        private readonly ITeamRepository repository;

        #endregion

        #region Public Properties

        //CookieContainer object used across this class 
        public CookieContainer CC
        {
            get
            {
                return cc;
            }
            set
            {
                // Replacing the container drops the cookies, such as login session cookies, that
                // later requests would otherwise send. If it is set to null, ConfigureRequest
                // creates a fresh one on the next request.
                cc = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The constructor changes process-wide ServicePointManager state, so every HttpWebRequest
        /// in the application is affected, not only this session's.
        /// </summary>
        public RepositoryHttpSession(ITeamRepository repository)
        {
            // With this off, POST requests send their body at once instead of first sending an
            // Expect: 100-continue header and waiting for the server's go-ahead.
            ServicePointManager.Expect100Continue = false;

            this.repository = repository;
            // Replaces any validation callback set elsewhere in the process. Certificates are then
            // accepted only when the platform reports no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;

            //set the ssl version  TLS or SLv3
            RepositoryUtils.SetSecurityProtocol();
        }

        #endregion

        #region Private Methods

        //<param name="uri">URI of the request.</param>
        //<param name="proxySettings">proxy to use, if any.</param>
        //<param name="httpMethod">HTTP method.</param>
        //<param name="timeout">time out period in milliseconds.</param>
        //<param name="autoRedirect">true for URI redirection.</param>
        //<param name="responseFormat">format expected from the server.</param>
        //<param name="sendCredentials">bool indicating to send password.</param>
        //<returns> configured HttpWebRequest.</returns>
        private HttpWebRequest CreateWebRequest(String uri, IWebProxy proxySettings, String httpMethod, int timeout, bool autoRedirect, ResponseFormat responseFormat, bool sendCredentials)
        {
            //Creating the HttpWebRequest
            HttpWebRequest tmpWebRequest;
            tmpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            // set the request method    
            tmpWebRequest.Method = httpMethod;

            ConfigureRequestHeader(tmpWebRequest, sendCredentials);
            // set the request headers and settings 
            ConfigureRequest(tmpWebRequest, timeout, proxySettings, autoRedirect, responseFormat, sendCredentials);

            return tmpWebRequest;
        }

        /// <summary>
        /// Overload used by redirect handling; it always asks for text/json responses.
        /// </summary>
        private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect, bool sendCredentials)
        {
            ConfigureRequest(httpWebRequest, timeout, proxySettings, autoRedirect, ResponseFormat.TEXT_JSON, sendCredentials);
        }

        private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect, ResponseFormat responseFormat, bool sendCredentials)
        {
            // Any format other than TEXT_PLAIN, TEXT_JSON included, maps to an Accept of
            // text/json.
            if (responseFormat == ResponseFormat.TEXT_PLAIN)
            {
                httpWebRequest.Accept = "text/plain"; //returned by the server
            }
            else
            {
                httpWebRequest.Accept = "text/json"; //returned by the server
            }

            // This is set on GET requests too. The bodies BuildPostRequest writes use this
            // form-urlencoded UTF-8 format.
            httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8"; //posting to the server

            httpWebRequest.UserAgent = "RTC_VS_Client spnego-enabled";

            //Allow for URI redirection
            httpWebRequest.AllowAutoRedirect = autoRedirect;

            // Credentials depend on the repository's authentication type. A type not listed here
            // leaves the request with no credentials and no client certificate.
            switch (this.repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.NONE:
                    {
                        // For NONE, credentials go out only when the caller asks. They are
                        // attached both here as a NetworkCredential and in ConfigureRequestHeader
                        // as a Basic header.
                        if (sendCredentials)
                        {
                            //Filling in the user's credentials
                            NetworkCredential networkCredential = new NetworkCredential(this.repository.ConnectionInfo.LoginDisplayName, this.repository.ConnectionInfo.Password);

                            httpWebRequest.Credentials = networkCredential;
                        }

                        break;
                    }
                // SSPI and NTLM both use the current process's Windows security context, not the
                // stored login and password.
                case ConnectionInformation.AuthenticationType.ECLIPSE_SSPI:
                case ConnectionInformation.AuthenticationType.ECLIPSE_NTLM:
                    httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    try
                    {
                       X509Certificate2 cert = CertificateUtil.GetCertificate(
                       this.repository.ConnectionInfo.CertificateLocation,
                       this.repository.ConnectionInfo.CertificatePassword);
                        // A null certificate is skipped without error. Only
                        // CertificateNotFoundException is turned into
                        // AuthenticationFailedException.
                        if (cert != null)
                            httpWebRequest.ClientCertificates.Add(cert);
                    }
                    catch (CertificateNotFoundException cnfex)
                    {
                        throw new AuthenticationFailedException(cnfex.Message, this.repository);
                    }
                    break;
                // The smart-card certificate is looked up in the personal store by the alias and
                // public key held in the connection's smart-card info.
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    try
                    {
                        SmartCardInfo scinfo = this.repository.ConnectionInfo.ConnectionSmartCardInfo;
                        CertificateWrapper rtcCert = CertificateUtil.GetCertificateFromPersonalStore(scinfo.Alias, scinfo.PublicKey);
                        if(rtcCert!= null)
                        httpWebRequest.ClientCertificates.Add( rtcCert.Certificate);
                    }
                    catch (CertificateNotFoundException cnfex)
                    {
                        throw new AuthenticationFailedException(cnfex.Message, this.repository);
                    }
                    break;
            }

            // The container is created on first use and reused for every later request. Cookies
            // set during login or redirects are therefore sent on later requests of this session.
            if (cc == null)
                cc = new CookieContainer();
            httpWebRequest.CookieContainer = cc;

            // Connections are kept alive between requests. In the next step, a timeout of 0 keeps
            // HttpWebRequest's default; any other value is in milliseconds.
            httpWebRequest.KeepAlive = true;

            //Filling in the timeout value
            if (timeout != 0)
                httpWebRequest.Timeout = timeout;

            // A null proxy leaves the request's default proxy in place.
            if (proxySettings != null)
                httpWebRequest.Proxy = proxySettings;
        }

        /// <summary>
        /// Adds the language, charset, optional Basic authorization and client-version headers in
        /// one batch.
        /// </summary>
        private void ConfigureRequestHeader(HttpWebRequest httpWebRequest, bool sendCredentials)
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add(HttpRequestHeader.AcceptLanguage, "en-us,en;q=0.5");
            headers.Add(HttpRequestHeader.AcceptCharset, "ISO-8859-1,utf-8;q=0.7,*;q=0.7");

            if (this.repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.NONE))
            {
                if (sendCredentials)
                {
                    UTF8Encoding encoder = new UTF8Encoding();
                    byte[] data = encoder.GetBytes(this.repository.ConnectionInfo.LoginDisplayName + ":" + this.repository.ConnectionInfo.Password);
                    // Login "user" with password "pass" gives "user:pass", which is UTF-8 encoded
                    // and Base64'd to "Basic dXNlcjpwYXNz". The first request thus carries
                    // credentials without waiting for a 401.
                    headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(data));
                }
            }

            //Filling up the client version header of HttpRequest object
            headers.Add("X-com-ibm-team-configuration-versions", ClientVersion.GetClientVersionHeaderValue());
            // add header to request
            httpWebRequest.Headers.Add(headers);

            // The entries were already copied into the request's own header collection, so
            // clearing this local collection leaves the request's headers intact.
            headers.Clear();
        }

        /// <summary>
        /// Sends the request and wraps the response.
        /// </summary> 
        /// <param name="httpWebRequest">request to send.</param>
        /// <param name="monitor">progress monitor used to cancel the request.</param>
        /// <returns></returns>
        private ServerResponse SendRequest(HttpWebRequest httpWebRequest, IProgressMonitor monitor)
        {
            ServerResponse serverResponse = null;

            //Send an http web request with the specified options
            RequestState instance = new RequestState(httpWebRequest, monitor);

            // Set once the response arrives or fails. That wakes the registered wait with timedOut
            // false, and the watcher unregisters itself.
            AutoResetEvent are = new AutoResetEvent(false);

            // Registers CheckOperationCancel to run on the thread pool every 2000 ms while
            // GetResponse blocks (executeOnlyOnce is false). The handle is kept in the state so
            // the callback can unregister itself.
            instance.Handle = ThreadPool.RegisterWaitForSingleObject(are, CheckOperationCancel, instance, 2000, false);

            HttpWebResponse httpResponse = null;
            try
            {
                // Blocks until the server answers. If the watcher aborts the request, this throws
                // a WebException, which the public Send methods translate.
                httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            finally
            {
                // Placed in finally so the watcher stops even when GetResponse throws.
                are.Set();
            }

            //check if response is canceled
            ProgressMonitorUtil.CheckCancel(monitor);

            //build a serverReponse object to encapsulate the response
            serverResponse = new ServerResponse(httpResponse);
            return serverResponse;

        }

        //Make sure that monitor is valid and not null.
        private void CheckOperationCancel(object state, bool timedOut)
        {
            if (state is RequestState)
            {
                RequestState requestState = state as RequestState;

                // A timed-out wait means 2 s passed with no response yet. Only then is the monitor
                // polled for cancellation.
                if (timedOut)
                {
                    // "monitor.isCanceled" must be checked on timeout. "monitor.isCanceled()"
                    // may slow down the network and affect the performance.
                    if (requestState.ProgressMonitor.Canceled == true)
                    {
                        if (requestState.Handle != null)
                            requestState.Handle.Unregister(null);
                        // Aborting makes the blocked GetResponse throw a WebException with status
                        // RequestCanceled.
                        requestState.Request.Abort();
                    }
                }
                else
                {
                    // The event was set, so the request has finished; unregistering stops any
                    // further polling.
                    if (requestState.Handle != null)
                        requestState.Handle.Unregister(null);
                }
            }
        }

        //BuildPostRequestStream - constructs the data stream for a post request
        private void BuildPostRequestStream(HttpWebRequest httpWebRequest, string request)
        {
            // For a null or empty body, nothing is written and ContentLength is left unset.
            if (!String.IsNullOrEmpty(request))
            {

                //convert the string to a UTF8 byte array
                byte[] send_data = System.Text.Encoding.UTF8.GetBytes(request);

                //set up the requests content length
                httpWebRequest.ContentLength = send_data.Length;

                //Open the request stream and write the data
                Stream stream = httpWebRequest.GetRequestStream();
                // ContentLength was set to the UTF-8 byte count, not the character count, because
                // non-ASCII characters take several bytes and the written length must match.
                stream.Write(send_data, 0, send_data.Length);

                //close the stream, it is no longer needed
                stream.Close();
            }
        }

        //builds a valid post request from the parameters table
        //ie: name,value;name1,value1;....;
        //result is name=value&name1=value1&...
        private HttpWebRequest BuildPostRequest(ITeamRepository repository, String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            return this.BuildPostRequest(repository, serviceURI, true, parameters, timeout, responseFormat, sendCredentials);
        }

        private HttpWebRequest BuildPostRequest(ITeamRepository repository, String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            String tmpServiceURI = null;
            if (addRepositoryConnectString)
            {
                tmpServiceURI = this.repository.ConnectionInfo.ConnectURI;
                if (!tmpServiceURI.EndsWith("/"))
                    tmpServiceURI += "/";
                tmpServiceURI += serviceURI;
            }
            else
                tmpServiceURI = serviceURI;

            //create the web request for the post method
            HttpWebRequest httpWebRequest = CreateWebRequest(tmpServiceURI, repository.ConnectionInfo.OptionalProxy, "POST", timeout, true, responseFormat, sendCredentials);

            //create the post request from parameter set
            String request = String.Empty;
            // The proxy used above comes from the repository argument, while the base URI came
            // from the session's own repository.
            if (parameters != null)
            {
                for (int x = 0; x < parameters.Length; x++)
                {
                    if (x > 0)
                    {
                        request += "&";
                    }
                    // Parameters ("a","x y") and ("b","1") give the body "a=x+y&b=1". Names are
                    // sent unencoded; values are UTF-8 URL-encoded.
                    request += parameters[x].Name + "=" + EncodeURLPart(parameters[x].Value);
                }
            }

            //build the post request stream for sending
            BuildPostRequestStream(httpWebRequest, request);

            return httpWebRequest;
        }

        //builds a valid get request from the parameters table
        //ie: name,value;name1,value1;....;
        //result is name=value&name1=value1&...
        private HttpWebRequest BuildGetRequest(String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            return BuildGetRequest(serviceURI, true, parameters, timeout, responseFormat, sendCredentials);
        }

        /// <summary>
        /// Uses the same URI rule as BuildPostRequest, but the parameters go into the URI instead
        /// of a body.
        /// </summary>
        private HttpWebRequest BuildGetRequest(String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            String tmpServiceURI = null;
            if (addRepositoryConnectString)
            {
                tmpServiceURI = this.repository.ConnectionInfo.ConnectURI;
                if (!tmpServiceURI.EndsWith("/"))
                    tmpServiceURI += "/";
                tmpServiceURI += serviceURI;
            }
            else
                tmpServiceURI = serviceURI;

            //assemble the parameter list
            if (parameters != null)
            {
                // Parameters are appended straight after the service path and joined by "&"; this
                // method adds no "?" itself.
                for (int x = 0; x < parameters.Length; x++)
                {
                    if (x > 0)
                    {
                        tmpServiceURI += "&";
                    }
                    tmpServiceURI += parameters[x].Name + "=" + EncodeURLPart(parameters[x].Value);
                }
            }
            //create the web request for the get method
            HttpWebRequest httpWebRequest = CreateWebRequest(tmpServiceURI, this.repository.ConnectionInfo.OptionalProxy, "GET", timeout, true, responseFormat, sendCredentials);

            return httpWebRequest;
        }

        protected static String EncodeURLPart(String str)
        {
            // Form encoding in UTF-8 turns a space into "+" and "&" into "%26", so a value cannot
            // split the parameter list.
            return HttpUtility.UrlEncode(str, System.Text.Encoding.UTF8);

        }
        #endregion

        #region Public Methods

        public ServerResponse SendPostRequest(ITeamRepository repository, String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            return this.SendPostRequest(repository, serviceURI, true, parameters, timeout, responseFormat, sendCredentials, monitor);
        }

        /// <summary>
        /// Each kind of WebException becomes its own outcome: timeout, protocol error,
        /// cancellation, or a general connection exception. Exceptions of other types pass through
        /// unchanged.
        /// </summary>
        public ServerResponse SendPostRequest(ITeamRepository repository, String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = BuildPostRequest(repository, serviceURI, addRepositoryConnectString, parameters, timeout, responseFormat, sendCredentials);

                //Send an http web request with the specified options
                return SendRequest(httpWebRequest, monitor);
            }
            catch (WebException ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception sending post request for {0}: {1}", serviceURI, ex));
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in authentication request");
                    throw new RepositoryConnectionTimedoutException(ex.Message, repository);
                }
                // A 4xx or 5xx reply can still succeed through HandleProtocolErrors, which may
                // follow an authentication redirect and return its response.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                    return HandleProtocolErrors(repository, httpWebRequest, timeout, sendCredentials, ex, monitor);


                // Checked after the status tests because an abort by the cancel watcher also
                // arrives as a WebException. In that case the caller gets
                // OperationCanceledException instead of a connection error.
                if (monitor.Canceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Canceled authentication request");
                    throw new OperationCanceledException();
                }
                throw new RepositoryConnectionException(ex.Message, repository);
            }
        }

        public ServerResponse SendGetRequest(String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            return SendGetRequest(serviceURI, true, parameters, timeout, responseFormat, sendCredentials, monitor);
        }

        public ServerResponse SendGetRequest(String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            HttpWebRequest httpWebRequest = null;
            try
            {
                // The monitor gets 100 work units: 50 go to the send and 50 to a redirect if
                // HandleProtocolErrors needs one.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
                httpWebRequest = BuildGetRequest(serviceURI, addRepositoryConnectString, parameters, timeout, responseFormat, sendCredentials);

                //Send an http web request with the specified options
                return SendRequest(httpWebRequest, new SubProgressMonitor(monitor, 50));
            }
            catch (WebException ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception sending get request for {0}: {1}", serviceURI, ex));
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in InitializeData request");
                    throw new RepositoryConnectionTimedoutException(ex.Message, this.repository);
                }
                if (ex.Status == WebExceptionStatus.ProtocolError)
                    return HandleProtocolErrors(this.repository, httpWebRequest, timeout, sendCredentials, ex, monitor);

                if (monitor.Canceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Canceled initialization request");
                    throw new OperationCanceledException();
                }
                throw new RepositoryConnectionException(ex.Message, this.repository);
            }
            finally
            {
                // Runs on success and on failure, closing the monitor started by BeginWork.
                monitor.Done();
            }
        }

        /// <summary>
        /// Create a GET request without parameters and submit the request.
        /// </summary>
        /// <param name="serviceURI"></param>
        /// <returns></returns>
        /// <exception cref="TeamRepositoryException"></exception>
        public ServerResponse SendGetRequest(String serviceURI, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            // The cast selects the parameter-array overload, which in turn prefixes the
            // repository's ConnectURI.
            return SendGetRequest(serviceURI, (RequestParameter[])null, timeout, responseFormat, sendCredentials, monitor);
        }

        private static bool ServerCertificateValidationCallback(object sender,
            X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Any name mismatch, chain error or missing certificate rejects the connection.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// The function thus far is initially designed to catch and handle protocol errors. 
        /// However, because a protocol error response does not necessarily mean that the monitor cancelled
        /// or the response is invalid (entries don't exist), we can't ALWAYS catch one of those 3 errors. 
        /// The last error is always thrown as we cannot handle other messages.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="request">the web request</param>
        /// <param name="timeout">connection timeout time</param>
        /// <param name="sendCredentials">send user's credentials</param>
        /// <param name="e">The exception</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns></returns>
        private ServerResponse HandleProtocolErrors(ITeamRepository repository, HttpWebRequest request, int timeout, bool sendCredentials, WebException e, IProgressMonitor monitor)
        {
            //So if our error was really an HttpWebResponse error...
            if (e.Response is HttpWebResponse)

            {
                //Get the HttpWebResponse
                HttpWebResponse response = e.Response as HttpWebResponse;
                //Extract and analyze the HttpStatusCode.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // if the WWW-Authenticate header is present, then a redirect is required
                    // for authentication. Go to the redirect step.
                    if (this.IsRedirectRequired(response))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Login needs a redirect at the client");

                        // Re-sends the same URI through RedirectRequest, giving it half of the
                        // remaining monitor work.
                        return this.RedirectRequest(request, timeout, sendCredentials, new SubProgressMonitor(monitor, 50));
                    }

                    //Unauthorized Login attempt
                    throw new AuthenticationFailedException(e.Message, repository);

                }
                else
                    if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        throw new ProxyAuthenticationRequiredException(repository);
                    }
            }

            // Reached for responses that are not HTTP responses and for any status other than 401
            // and 407.
            throw new RepositoryConnectionException(e.Message, repository);

        }

        //redirect a get request to the response's Uri
        private ServerResponse RedirectRequest(HttpWebRequest request, int timeout, bool sendCredentials, IProgressMonitor monitor)
        {
            HttpWebRequest redirectedRequest = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryHttpTransportResources.RedirectingRequest, 100);
                int redirectedTimes = 0;

                //create the redirected request                
                redirectedRequest = (HttpWebRequest)WebRequest.Create(request.RequestUri);
                // Only the method is copied. SendRequestHandleRedirects rebuilds the headers,
                // credentials, cookies and settings.
                redirectedRequest.Method = request.Method;
                RTCTrace.Msg(TraceLevel.Warning, "Configuring the redirect request with Uri " + request.RequestUri);
                // copy headers and cookies and make request       
                ServerResponse serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout, sendCredentials);

                HttpWebResponse response = serverResponse.WebResponse;
                // Each hop follows the Location header with a fresh request, which keeps the
                // default GET method. If the server answers 302 every time, the loop stops after
                // 20 follow-ups and the check below throws.
                while (IsRedirectResponse(response) && redirectedTimes < MAX_REDIRECTS)
                {
                    redirectedTimes++;
                    //get new url
                    String url = response.Headers["Location"];
                    // copy headers and cookies and make request                    
                    redirectedRequest = (HttpWebRequest)WebRequest.Create(url);
                    RTCTrace.Msg(TraceLevel.Warning, "Configuring the redirect request with Uri " + response.ResponseUri);
                    serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout, sendCredentials);
                    response = serverResponse.WebResponse;
                }

                //if we have redirected the maximum amount of times throw a TeamRepositoryException
                if (IsRedirectResponse(response) && redirectedTimes >= MAX_REDIRECTS)
                    throw new RepositoryConnectionException(RepositoryHttpTransportResources.Login_Failed_Too_Many_Redirects, this.repository);

                return serverResponse;
            }
            catch (WebException ex)
            {
                // redirectedRequest is null if the failure came before the first request was
                // created, so the trace then logs a null URI.
                Uri url = redirectedRequest == null ? null : redirectedRequest.RequestUri;
                RTCTrace.Msg(TraceLevel.Warning,  String.Format("Exception sending redirected request for {0}: {1}", url, ex));
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in authentication request");
                    throw new RepositoryConnectionTimedoutException(ex.Message, this.repository);
                }
                // Here a 401 is a final authentication failure; this path does not redirect again.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    if(ex.Response is HttpWebResponse)
                    {
                        HttpWebResponse response = ex.Response as HttpWebResponse;
                        if(response.StatusCode == HttpStatusCode.Unauthorized)
                            throw new AuthenticationFailedException(ex.Message, this.repository);
                        if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            throw new ProxyAuthenticationRequiredException(this.repository);
                    }
                    throw new RepositoryConnectionException(ex.Message, this.repository);
                }

                // Redirected requests bypass SendRequest, so no cancellation watcher runs; the
                // monitor is consulted only here.
                if (monitor.Canceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Canceled authentication request");
                    throw new OperationCanceledException();
                }
                throw new RepositoryConnectionException(ex.Message, this.repository);
            }
            finally
            {
                monitor.Done();
            }
        }

        private ServerResponse SendRequestHandleRedirects(HttpWebRequest redirectedRequest, int timeout, bool sendCredentials)
        {
            ConfigureRequestHeader(redirectedRequest, sendCredentials);
            // With autoRedirect false, 3xx replies come back to RedirectRequest's loop, which
            // follows them itself. The shared cookie container collects cookies from every hop.
            ConfigureRequest(redirectedRequest, timeout, this.repository.ConnectionInfo.OptionalProxy, false, sendCredentials);
            // Sent without the cancellation watcher. A 4xx or 5xx reply throws a WebException,
            // which RedirectRequest's handler catches.
            ServerResponse serverResponse = new ServerResponse((HttpWebResponse)redirectedRequest.GetResponse());
            return serverResponse;
        }

        /// <summary>
        /// True only for a non-null 401 response that carries a WWW-Authenticate header.
        /// </summary>
        private bool IsRedirectRequired(HttpWebResponse webResponse)
        {
            if (webResponse != null)
                if (webResponse.Headers[WWW_Authenticate] != null && webResponse.StatusCode == HttpStatusCode.Unauthorized)
                    return true;
            return false;
        }

        /// <summary>
        /// Treats 301, 302, 303 and 307 as redirects. Any other status, 200 included, ends the loop
        /// in RedirectRequest.
        /// </summary>
        private static bool IsRedirectResponse(HttpWebResponse response)
        {
            return (response.StatusCode == HttpStatusCode.Found ||
                    response.StatusCode == HttpStatusCode.Found ||
                    response.StatusCode == HttpStatusCode.MovedPermanently ||
                    response.StatusCode == HttpStatusCode.TemporaryRedirect ||
                    response.StatusCode == HttpStatusCode.SeeOther ||
                    response.StatusCode == HttpStatusCode.TemporaryRedirect ||
                    response.StatusCode == HttpStatusCode.MovedPermanently);
        }

        /// <summary>
        /// Returns true only when the server's challenge names Bearer. It returns false when the
        /// unauthenticated request succeeds, when the failure has no response, or when the
        /// challenge is Negotiate or anything else.
        /// </summary>
        public bool Challenge(ITeamRepository repository , IProgressMonitor monitor)
        {
            bool result = false;

            // build the request object
            HttpWebRequest httpWebRequest = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
                // An empty service path with the connect string gives the repository root
                // (ConnectURI plus "/"). It is sent without credentials and with the default
                // timeout.
                httpWebRequest = BuildGetRequest(string.Empty, (RequestParameter[])null, 0, ResponseFormat.TEXT_PLAIN, false);

                SendRequest(httpWebRequest, new SubProgressMonitor(monitor, 50));

            }
            catch (WebException ex)
            {
                // A WebException with no response, such as a failed connection, is swallowed and
                // the method returns false. Exceptions of other types propagate.
                if (ex.Response != null)
                {
                    WebHeaderCollection headers = ex.Response.Headers;
                    string authHeader = headers[HttpResponseHeader.WwwAuthenticate];
                    if (!string.IsNullOrEmpty(authHeader))
                    {
                        // Case-insensitive substring test, so "Bearer realm=..." and "bearer" both
                        // match.
                        if (authHeader.ToLower().Contains("Bearer".ToLower()))
                        {
                            // JSA Bearer is being used
                            result = true;

                            // The redirect URL comes from the challenge response. The first try
                            // appends "&prompt=none" so the server can sign in without
                            // interaction.
                            string authRedirect = headers.Get("X-JSA-AUTHORIZATION-REDIRECT");
                            //handle the prompt=none option for using Form-based autologin
                            string authRedirectNonInteractive = authRedirect + "&prompt=none";

                            //First attempt, either without any user credentials, or with user credentials via login to jts.
                            bool sendCredentials = false;

                            ServerResponse serverResponse = null;
                            int errorStatus = 0;
                            try
                            {
                                // The URI is already complete, so no ConnectURI prefix is added.
                                // Inside SendGetRequest, a 401 without WWW-Authenticate becomes
                                // the AuthenticationFailedException caught below.
                                serverResponse = this.SendGetRequest(authRedirectNonInteractive, false, (RequestParameter[])null, 0, ResponseFormat.TEXT_PLAIN, 
                                    sendCredentials, new SubProgressMonitor(monitor, 25));
                            }
                            catch (AuthenticationFailedException e)
                            {
                                int? statusCode = e.StatusCode;

                                if (statusCode == 401 && statusCode != null)
                                    //status code for unauthorized
                                    errorStatus = 401;
                            }
                            finally
                            {

                                // This second attempt runs in finally. It happens after a caught
                                // 401 as well as after a reply that still asks for login. With a
                                // null response and no 401 status it is skipped, and any uncaught
                                // exception keeps propagating.
                                if (serverResponse != null && (
                                    serverResponse.AuthRequired
                                    || serverResponse.WebResponse.StatusCode == HttpStatusCode.Unauthorized
                                    || serverResponse.WebResponse.GetResponseHeader("X-JSA-LOGIN-REQUIRED") == "true")
                                    || errorStatus == 401)
                                {
                                    //second attempt using login and password.

                                    serverResponse = this.SendGetRequest(authRedirect, false, (RequestParameter[])null, 0, ResponseFormat.TEXT_PLAIN, true,
                                        new SubProgressMonitor(monitor, 20));

                                    RTCTrace.Msg(TraceLevel.Info, serverResponse.WebResponse.Headers);

                                }
                            }
                        }
                        // Only an exact, case-insensitive match qualifies, so a header such as
                        // "Negotiate <token>" does not enter this branch. The original root
                        // request is re-sent with an empty CredentialCache.
                        if (authHeader.Equals("Negotiate", StringComparison.OrdinalIgnoreCase) && httpWebRequest != null)
                        {
                            httpWebRequest.Credentials = new CredentialCache();
                            try
                            {
                                SendRequest(httpWebRequest, new SubProgressMonitor(monitor, 50));
                            }
                            catch (Exception e)
                            {
                                // Failures of this retry are only traced at Info, and result is
                                // left unchanged.
                                RTCTrace.Msg(TraceLevel.Info, e);
                            }
                        }
                    }

                    return result;
                }
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        #endregion
    }
}
