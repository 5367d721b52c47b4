/*
 * Turns calls on a service interface into REST requests with no body. The URI is built from the
 * called method's RestServiceNameAttribute, an item id taken from the first argument and an
 * optional query string built from the second. CreateServerRestProxy wraps a new instance in a
 * remoting transparent proxy. The EvaluateUriAndParameters override supplies the URI and body for
 * a call: GetParameters extracts the id and query text, then GenerateUri appends the path from
 * EvaluateSuffix to the base URI.
 */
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
    public class BuildRequestCheckInvocationProxy : BuildRestInvocationProxy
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
            BuildRequestCheckInvocationProxy restProxy = new BuildRequestCheckInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository"></param>
        internal BuildRequestCheckInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            // The body is always empty, so all call data has to travel in the URI.
            body = string.Empty;

            String itemId;
            String parms;

            GetParameters(mc, out itemId, out parms);

            uri = GenerateUri(mc, itemId, parms);
        }

        private String GenerateUri(IMethodMessage mc, String itemId, String parms)
        {
            return GetBaseURI() + EvaluateSuffix(mc, itemId, parms);
        }

        private void GetParameters(IMethodMessage mc, out string itemId, out string parms)
        {
            // The parameter count is taken from the method signature, not from the supplied
            // arguments.
            ParameterInfo[] methodParams = mc.MethodBase.GetParameters();

            itemId = string.Empty;
            parms = string.Empty;

            // Only methods with one or two parameters are read. With none or more than two, both
            // values stay empty, so the suffix becomes "Name//MethodName".
            if (methodParams.Length == 0 || methodParams.Length > 2)
            {
                return;
            }

            // A first argument that is not a string gives null, which string.Format writes as
            // nothing, so the path keeps an empty id segment.
            itemId = mc.GetArg(0) as string;

            if (methodParams.Length > 1)
            {
                // GenerateParameters turns the second parameter's metadata and value into query
                // text. EvaluateSuffix appends that text after '?' only when it is non-empty.
                parms = WebRequestInvocationProxy.GenerateParameters(methodParams[1], mc.GetArg(1));
            }
        }

        private static String EvaluateSuffix(IMethodMessage mc, String itemId, String parms)
        {
            String suffix;
            // Only attributes declared directly on the method are searched, because inherit is
            // false. The first RestServiceNameAttribute found decides the suffix; without one the
            // suffix is empty and the URI is the base URI alone.
            object[] customAttributes = mc.MethodBase.GetCustomAttributes(false);
            foreach (Attribute attribute in customAttributes)
            {
                if (attribute is RestServiceNameAttribute)
                {
                    if (string.IsNullOrEmpty(parms))
                    { 
                        // Example: Name "svc", itemId "42" and MethodName "check" give
                        // "svc/42/check". With parms "a=1", the next branch gives
                        // "svc/42/check?a=1".
                        suffix = string.Format("{0}/{1}/{2}", ((RestServiceNameAttribute)attribute).Name, itemId, ((RestServiceNameAttribute)attribute).MethodName);
                    }
                    else
                    {
                        suffix = string.Format("{0}/{1}/{2}?{3}", ((RestServiceNameAttribute)attribute).Name, itemId, ((RestServiceNameAttribute)attribute).MethodName, parms);
                    }
                    return suffix;
                }
            }
            return String.Empty;
        }
    }
}
