/*
 * Wraps one HTTP reply from the repository server. The constructor first checks the auth-message
 * header, then copies the Set-Cookie header and reads the whole body as UTF-8 into Payload, and
 * last closes the response. Because the response is closed during construction, callers read
 * Payload, Cookie and AuthRequired instead of WebResponse's stream.
 */
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.repository.common.exception;
using System;
using System.IO;
using System.Text;
using System.Net;
using com.ibm.team.repository.service.transport.http.resources;

namespace com.ibm.team.repository.service.transport.http
{
    public class ServerResponse
    {
        public const String RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";
        public const String AUTH_FAILED_MSG = "authfailed";
        public const String AUTH_REQUIRED_MSG = "authrequired";

        private String httpCookie;
        private String payload;
        private Boolean authRequired = false;
        //The response object from the call
        private HttpWebResponse webResponse;

        public String Cookie { get { return httpCookie; } set { httpCookie = value; } }
        public HttpWebResponse WebResponse { get { return webResponse; } set { webResponse = value; } }
        public string Payload { get { return payload; } set { payload = value; } }
        public bool AuthRequired { get { return authRequired; } set { authRequired = value; } }



        /// <summary>
        /// When the server reports "authfailed", this throws AuthenticationFailedException before
        /// any of the body is read.
        /// </summary>
        internal ServerResponse(HttpWebResponse webResponse)
        {
            WebResponse = webResponse;
            //Authenation needed check
            authRequired = authenticate();

            // This holds null when the reply carries no Set-Cookie header.
            Cookie = webResponse.Headers[System.Net.HttpResponseHeader.SetCookie];

            Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader bodyStream = new StreamReader(WebResponse.GetResponseStream(), enc);
            payload = bodyStream.ReadToEnd();
            bodyStream.Close();

            //Close response and streams
            WebResponse.Close();
        }

        /// <summary>
        /// Returns true only for the exact, case-sensitive header value "authrequired". A missing
        /// header or any other value gives false, and "authfailed" throws instead.
        /// </summary>
        private bool authenticate()
        {
            String authMsg = webResponse.Headers[RESPONSE_AUTH_MSG_KEY];

            if (authMsg != null)
            {
               if (authMsg.Equals(AUTH_FAILED_MSG)) {
                    throw new AuthenticationFailedException(RepositoryHttpTransportResources.AuthenticationFailed, null);
                }
                else if (authMsg.Equals(AUTH_REQUIRED_MSG)) {
                    return true;
                }
            }
         
            return false;
        }

    }
}
