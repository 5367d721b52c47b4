/*
 * Returns the repository's session cookies when the repository is logged in and at least one
 * cookie for its URI has not expired. Otherwise it returns null.
 */
using System;
using System.Windows.Interop;
using System.Net;
using System.Windows;

using com.ibm.team.repository.common;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.repository.service.rest.internalimpl;
using System.Security.Cryptography.X509Certificates;

namespace com.ibm.team.process.ui.utils
{
    public class WebUIUtils
    {

        public static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            if (repository.State == TeamRepositoryState.LOGGED_IN)
            {
                RepositoryHttpSession session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);                
                if (session != null && session.CC != null)
                {
                    CookieCollection _cookies = session.CC.GetCookies(new Uri(repository.ConnectionInfo.RepositoryURI));
                    // The whole collection is returned, including any expired cookies, as soon as
                    // one live cookie is found. An empty collection falls through to null.
                    foreach (Cookie cookie in _cookies)
                    {
                        // Make sure that they are not expired
                        if (!cookie.Expired)
                        {
                            return _cookies;
                        }
                    }
                }
            }
            return null;
        }
    }
}
