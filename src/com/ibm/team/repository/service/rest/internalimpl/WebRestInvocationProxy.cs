using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// Base for proxies that talk to a server given by a WebConnectionInfo instead of a repository.
	/// </summary>
	public class WebRestInvocationProxy : WebRequestInvocationProxy
	{
        public delegate CookieContainer AcquireCookieContainer(WebConnectionInfo webConnectionInfo);

        protected const Int32 HttpUnAuthorized = 401;
        
		protected readonly WebConnectionInfo webConnectionInfo;
		protected readonly AcquireCookieContainer acquireCookieContainer;

        protected WebRestInvocationProxy(System.Type myType, WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
			: base(myType)
		{
            // Set the acquire cookie delegate
			this.acquireCookieContainer = acquireCookieContainer;

			// The SSL callback and security protocol are process-wide ServicePointManager
			// settings, so every construction replaces them for all requests in the process.
			this.webConnectionInfo = webConnectionInfo;

            // Set the method used to validate the SSL certificate being provided by the server
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);

            // Set the security protocol on the RepositoryUtils.
            RepositoryUtils.SetSecurityProtocol();
        }

        protected override String GetBaseURI()
        {
            String baseUri = webConnectionInfo.ServerUrl;

            if (baseUri.EndsWith("/"))
            {
                return baseUri;
            }
            else
            {
                return baseUri + '/';
            }
        }

        /// <summary>
        /// Constructs the browser Accept-Language string, by taking the user ui language ie. "he-IL"
        /// and turning it into the format of "he-IL,he;q=0.8,en;q=0.1".
        /// </summary>
        /// <returns></returns>
        private string GetAcceptLanguage()
        {
            String cultureStr = CultureInfo.CurrentUICulture.Name;

            StringBuilder sb = new StringBuilder(cultureStr);

            // If there is more to this language than just the base, add it.
            int idx = cultureStr.IndexOf('-');
            if (idx != -1)
            {
                sb.Append(',');

                // Insert language without specific country
                sb.Append(cultureStr.Substring(0, idx)).Append(";q=0.8");
            }

            // Add default
            sb.Append(",en;q=0.1");

            return sb.ToString();
        }

        /// <summary>
        /// Configure the headers on the HTTPWebRequest.
        /// </summary>
        /// <param name="request"></param>
        protected override void ConfigureRequest(RequestState rs)
        {
            HttpWebRequest request = rs.Request;

            // Get the credentials and configure the request
            NetworkCredential networkCredentials = webConnectionInfo.NetworkCredentials;
            
            // Set other common headers
            request.Headers[HttpRequestHeader.AcceptLanguage] = GetAcceptLanguage();
            // Without credentials no Authorization header is added, and the user id header comes
            // only from UserId.
            request.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
            
			if (networkCredentials != null)
			{
				byte[] convertedToBytes = new UTF8Encoding().GetBytes(networkCredentials.UserName + ":" + networkCredentials.Password);
				// The Basic header is sent preemptively with UTF-8 "user:password", so the first
				// request does not need a 401 challenge.
				request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(convertedToBytes));
                request.Headers.Set("X-com-ibm-team-userid", networkCredentials.UserName);
			}

            if (!String.IsNullOrEmpty(webConnectionInfo.UserId))
            {
                // An explicit UserId overrides the user name already set from the credentials.
                request.Headers.Set("X-com-ibm-team-userid", webConnectionInfo.UserId);
            }

            request.Accept = "text/json";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers["X-Requested-With"] = "XMLHttpRequest";
			
            SetClientVersionHeaderValue(rs.Request);
			rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";
			
            // Acquire cookies if acquireCookieContainer fills them in
            CookieContainer cookies = acquireCookieContainer != null ? acquireCookieContainer(webConnectionInfo) : null;
            // The delegate is optional and may return null, in which case the request keeps its
            // default cookie handling.
            if (cookies != null)
            {
                request.CookieContainer = cookies;
            }

            // Throws an exception if not using Basic credentials, so check if valid.
            if (networkCredentials != null)
            {
                request.Credentials = networkCredentials;
            }

            request.KeepAlive = true;
       }

        /// <summary>
        /// Validates the SSL certificate provided by the server by checking against the 
        /// local cert store.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts only certificates with no policy errors, so name mismatches and untrusted
            // chains fail the request.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Empty so that plain web calls do no authentication handling; subclasses add it.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
        }

        protected override void EndCall(RequestState requestState)
        {
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        public WebRestInvocationProxy(System.Type myType)
            : base(myType)
        {
        }

        protected override void InitializeCall(RequestState requestState)
        {
        }
	}
}
