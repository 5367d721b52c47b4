using System;
using System.Net;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.web;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public partial class FeedRestInvocationProxy
    {
        /// <summary>
        /// A feed proxy for a known repository: the repository-specific branches apply, and the
        /// cookies come from the repository's login session.
        /// </summary>
        internal FeedRestInvocationProxy(System.Type myType, ITeamRepository repository, WebConnectionInfo webConnectionInfo, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
            : base(myType, webConnectionInfo, delegate(WebConnectionInfo info)
            {
                return acquireCookieContainer != null ? acquireCookieContainer(repository) : null;
            })
        {
            this.repository = repository;
            this.isRepositoryKnown = repository != null;
            this.acquireCookieContainer = acquireCookieContainer;
        }
    }
}
