/*
 * Sends calls on a service interface as REST requests. The body is the JSON of the call's
 * parameter-wrapper arguments, and the URI names the service, an optional result id and an
 * optional method. A leading string argument is taken as that id. CreateServerRestProxy wraps a
 * new instance in a remoting transparent proxy. EvaluateUriAndParameters gets the id and body from
 * GetParameters and the URI from BuildRestGenerateUri, which appends the EvaluateSuffix path to
 * the base URI.
 */
using System;
using System.Linq;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.dtos;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;
using System.Runtime.Remoting.Messaging;
using com.ibm.team.foundation.service.jsonserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class BuildResultPutInvocationProxy : BuildRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            BuildResultPutInvocationProxy restProxy = new BuildResultPutInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        internal BuildResultPutInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            string putResultUuid;

            if (GetParameters(out putResultUuid, out body, mc))
            {
                uri = BuildRestGenerateUri(mc, putResultUuid);

                StringBuilder sb = new StringBuilder();
                sb.Append(body);

                body = sb.ToString();
            }
            else
            {
                uri = body = string.Empty;
            }
        }

        private static bool GetParameters(out string uuid, out string jsonString, IMethodMessage mc)
        {
            jsonString = string.Empty;

            object arg0 = mc.GetArg(0);
            // A string first argument is the result id and is left out of the body. Any other
            // first argument makes uuid null and is itself scanned as a possible wrapper.
            uuid = arg0 as string;

            int index = 1;
            if (uuid == null)
            {
                index = 0;
            }

            // Only IParameterWrapper arguments are serialized; others are skipped. A comma follows
            // each JSON text, so id "r1" plus wrappers A and B gives "{A},{B}," before trimming.
            for (int i = index; i < mc.ArgCount; i++)
            {
                object obj = mc.GetArg(i);

                if (obj is IParameterWrapper)
                {
                    jsonString += JSONSerializer.ToJSONString(obj as IParameterWrapper);
                    jsonString += ",";
                }
            }

            // Every JSON text is followed by a comma, so the last comma is always the one added
            // after the final wrapper: "{A},{B}," becomes "{A},{B}". With no wrappers the text
            // stays empty and nothing is cut.
            int lastIndex = jsonString.LastIndexOf(',');
            if (lastIndex != -1)
            {
                jsonString = jsonString.Substring(0, lastIndex);
            }

            return true;
        }

        private String BuildRestGenerateUri(IMethodMessage mc, String resultUuid)
        {
            return GetBaseURI() + EvaluateSuffix(mc, resultUuid);
        }

        private static String EvaluateSuffix(IMethodMessage mc, String resultUuid)
        {
            String suffix;
            // The first RestServiceNameAttribute declared directly on the method decides the path.
            object[] customAttributes = mc.MethodBase.GetCustomAttributes(false);
            foreach (Attribute attribute in customAttributes)
            {
                if (attribute is RestServiceNameAttribute)
                {
                    // A non-empty MethodName forces the three-part form even without an id. For
                    // example, Name "r", MethodName "m" and a null id give "r//m".
                    if (!String.IsNullOrEmpty(((RestServiceNameAttribute)attribute).MethodName))
                    {
                        suffix = string.Format("{0}/{1}/{2}", ((RestServiceNameAttribute)attribute).Name, resultUuid, ((RestServiceNameAttribute)attribute).MethodName);
                    }
                    else
                    {
                        // Without a MethodName, the id is added only when it is non-empty, giving
                        // "r/id" or just "r".
                        if (!string.IsNullOrEmpty(resultUuid))
                        {
                            suffix = string.Format("{0}/{1}", ((RestServiceNameAttribute)attribute).Name, resultUuid);
                        }
                        else
                        {
                            suffix = string.Format("{0}", ((RestServiceNameAttribute)attribute).Name);
                        }
                    }
                    return suffix;
                }
            }
            // With no attribute the suffix is empty, so requests go to the base URI alone.
            return String.Empty;
        }
    }
}
