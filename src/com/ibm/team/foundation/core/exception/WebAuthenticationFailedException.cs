using System;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// A web server that is not one of the client's repositories refused the request for lack of
    /// valid credentials. ServerUrl names the server, so the user can be asked for credentials
    /// for it.
    /// </summary>
    [System.Serializable]
    public class WebAuthenticationFailedException : Exception
    {
        public WebAuthenticationFailedException(string serverUrl)
            : base(string.Format(com.ibm.team.repository.common.RepositoryCommonMessages.WebAuthenticationFailed, serverUrl))
        {
            this.ServerUrl = serverUrl;
        }

        public string ServerUrl { get; private set; }
    }
}
