/*
 * Looks up the HTTP session cookies for a logged-in repository, returning them only when at least
 * one is still unexpired, and null otherwise.
 */
using System;
using com.ibm.team.repository.common.util;

using System.Net;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.client.util
{
    public class WebUIUtils
    {
        public static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            if (repository.State == TeamRepositoryState.LOGGED_IN)
            {
				com.ibm.team.repository.service.transport.http.RepositoryHttpSession session =
				  RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                if (session != null && session.CC != null)
                {
                    CookieCollection cookies = session.CC.GetCookies(
                      new Uri(repository.ConnectionInfo.RepositoryURI));
                    foreach (Cookie c in cookies)
                    {
                        // One unexpired cookie is enough to return the whole collection, expired
                        // entries included.
                        if (!c.Expired) return cookies;
                    }
                }
            }
            // Reached when the repository is not logged in, the session or its CC is null, or the
            // collection is empty or fully expired.
            return null;
        }
    }
}
