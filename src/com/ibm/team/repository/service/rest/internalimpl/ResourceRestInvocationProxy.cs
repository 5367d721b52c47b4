using System;

using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the modelled resource services of a repository; calls go through the repository transport unchanged.
    /// </summary>
    public class ResourceRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Create the transparent proxy on the ResourceRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="repository">The repository the service belongs to</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire the cookies of the repository's session</param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceRestInvocationProxy restProxy = new ResourceRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal ResourceRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }
    }
}
