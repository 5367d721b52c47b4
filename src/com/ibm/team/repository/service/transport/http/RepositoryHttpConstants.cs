using System;

namespace com.ibm.team.repository.service.transport.http
{
    public static class RepositoryHttpConstants
    {
        //The following string constants are there to hide any String api call within the main
        //produce the request message headers 
        public const String REQUEST_HEADER_ACCEPT = "text/json";
        /// <summary>
        /// Only the first value of a q-weighted list has an implicit weight of 1, so here "en-us"
        /// outranks "en" at 0.5.
        /// </summary>
        public const String REQUEST_HEADER_ACCEPT_PLAIN = "text/plain";
        public const String REQUEST_HEADER_ACCEPT_LANGUAGE = "en-us,en;q=0.5";
        public const String REQUEST_HEADER_ACCEPT_CHARSET = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
        /// <summary>
        /// Form bodies join pairs with PARAMETER_SEPARATOR and NAME_VALUE_CONNECTOR, for example
        /// "a=1&amp;b=2".
        /// </summary>
        public const String REQUEST_HEADER_CONTENT_TYPE = "application/x-www-form-urlencoded; charset=utf-8";
        public const String REQUEST_HEADER_USER_AGENT = "RTC_VS_Client spnego-enabled";

        //The following string constants are there to hide any String api call within the main
        //used to parse the response message headers
        public const String RESPONSE_AUTH_MSG_FAILED = "authfailed";
        public const String RESPONSE_AUTH_MSG_REQD = "authrequired";
        /// <summary>
        /// Must keep the same values as the matching constants in ServerResponse, which parses
        /// these markers by its own copies.
        /// </summary>
        public const String RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";

        //HTTP methods
        public const String HTTP_METHOD_GET = "GET";
        public const String HTTP_METHOD_POST = "POST";
        public const String HTTP_METHOD_PUT = "PUT";
        public const String HTTP_METHOD_DELETE = "DELETE";

        //Common Strings that would otherwise be defined as literals in the main
        public const String SLASH_SEPARATOR = "/";
        public const String PARAMETER_SEPARATOR = "&";
        public const String NAME_VALUE_CONNECTOR = "=";
        public const String JAZZ = "jazz";

        //OIDC strings
        public const String AUTH_REDIRECT_MSG = "X-JSA-AUTHORIZATION-REDIRECT";
        public const String LOGIN_REQUIRED_MSG = "X-JSA-LOGIN-REQUIRED";
        /// <summary>
        /// Starts with "&amp;", so it can only be appended to a URL that already has a query
        /// string.
        /// </summary>
        public const String NO_PROMPT_PARAM = "&prompt=none";
        public const String OIDC_BEARER = "Bearer";

        //Kerberos strings
        public const String KERBEROS_AUTHENTICATE_HEADER = "WWW-Authenticate";
        public const String KERBEROS_NEGOTIATE = "Negotiate";

        /// <summary>
        /// The HTTP status for Unauthorized.
        /// </summary>
        public const int HttpUnAuthorized = 401;
    }
}
