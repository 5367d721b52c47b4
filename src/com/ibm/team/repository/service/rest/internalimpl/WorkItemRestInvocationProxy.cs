using System;

using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the modelled work item services of a repository; calls go through the repository transport unchanged.
    /// </summary>
    public class WorkItemRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Create the transparent proxy on the WorkItemRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="repository">The repository the service belongs to</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire the cookies of the repository's session</param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            WorkItemRestInvocationProxy restProxy = new WorkItemRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal WorkItemRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }
    }
}
