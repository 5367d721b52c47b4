using System;
using System.Linq;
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
    /// Proxy for build calls whose only input travels in the path: the value of the first generated
    /// parameter is appended after the service name, and no body is sent.
    /// </summary>
    public class BuildUrlInvocationProxy : BuildRestInvocationProxy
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
            BuildUrlInvocationProxy restProxy = new BuildUrlInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository"></param>
        /// <param name="acquireCookieContainer"></param>
        internal BuildUrlInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            String serviceUri = BuildRestGenerateUri(mc);
            String parameters = GenerateParameters(mc);

            // Keeps only the text after the first '=' of the generated parameters, so "id=abc"
            // becomes "base/service/abc". If there is no '=', IndexOf gives -1 and the whole
            // string is appended; any further parameters stay in the path unchanged.
            uri = serviceUri + '/' + parameters.Substring(parameters.IndexOf('=') + 1);
            body = string.Empty;

            return;
        }

        /// <summary>
        /// Builds up the URI based on the suffix passed into the attribute
        /// </summary>
        /// <param name="mc">the method message to extract the suffix from</param>
        /// <returns></returns>
        protected String BuildRestGenerateUri(IMethodMessage mc)
        {
            // The base URI always ends in '/', so the service name is appended directly.
            return GetBaseURI() + EvaluateServiceName(mc);
        }
    }
}
