using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.service.jsonserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Repository proxy that adds nothing to the base behavior. It exists so modeled services get
    /// their own factory type.
    /// </summary>
    public class ModeledRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Create the transparent proxy on the RepositoryRestInvocationProxy.
        /// </summary>
        /// <typeparam name="T">Service Interface for which to create a RestProxy</typeparam>
        /// <param name="repository">The IRepositoryItemService instance</param>
        /// <param name="acquireCookieContainer">Optional method used to acquire cookies for the given connection info, in the event the service requests cookies </param>
        /// <returns>Returns a remoting transparent proxy to make a REST service call.</returns>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            // Returns a remoting transparent proxy; calls on T are routed through this instance.
            ModeledRestInvocationProxy restProxy = new ModeledRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository"></param>
        /// <param name="acquireCookieContainer"></param>
        internal ModeledRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }
    }
}
