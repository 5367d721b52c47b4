using System;
using System.Reflection;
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
    /// Proxy for build result DELETE calls: the result id is a single path segment after the
    /// service name, and no body is sent.
    /// </summary>
    public class BuildResultDeleteInvocationProxy : BuildRestInvocationProxy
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
            BuildResultDeleteInvocationProxy restProxy = new BuildResultDeleteInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository"></param>
        internal BuildResultDeleteInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = string.Empty;
            uri = GenerateUri(mc, GetParameters(mc));
        }

        private String GenerateUri(IMethodMessage mc, String resultUUID)
        {
            return GetBaseURI() + EvaluateSuffix(mc, resultUUID);
        }

        /// <summary>
        /// Only a method with exactly one parameter yields an id. Any other arity gives null, which
        /// formats as "Name/" in the suffix.
        /// </summary>
        private static String GetParameters(IMethodMessage mc)
        {
            ParameterInfo[] methodParams = mc.MethodBase.GetParameters();

            if (methodParams.Length != 1)
            {
                return null;
            }
            
            return mc.GetArg(0) as string;                
        }

        /// <summary>
        /// MethodName is ignored here; the suffix is always "Name/id" from the first
        /// RestServiceNameAttribute, or empty when none is present.
        /// </summary>
        private static String EvaluateSuffix(IMethodMessage mc, String resultUUID)
        {
            String suffix;
            object[] customAttributes = mc.MethodBase.GetCustomAttributes(false);
            foreach (Attribute attribute in customAttributes)
            {
                if (attribute is RestServiceNameAttribute)
                {
                    suffix = string.Format("{0}/{1}", ((RestServiceNameAttribute)attribute).Name, resultUUID);
                    return suffix;
                }
            }
            return String.Empty;
        }
    }
}
