/*
 * Carries what a web request needs for one server: the URL, user id, network credentials and a
 * cookie container, all freely settable.
 */
using System.Net;

namespace com.ibm.team.foundation.core.web
{
    public class WebConnectionInfo
    {
        public NetworkCredential NetworkCredentials { get; set; }
        public string ServerUrl { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Checks if credentials are available or not
        /// </summary>
        /// <returns></returns>
        public bool HasCredentials()
        {
            // Only the credentials object counts; a user id or cookies alone give false.
            if (NetworkCredentials != null)
            {
                return true;
            }
            return false;
        }
    }
}
