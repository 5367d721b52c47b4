using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.foundation.service.jsondeserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the build resources of a repository. The RestServiceName of a method is the
    /// resource path, e.g. getdefinitions with "resource/virtual/build" is
    /// GET &lt;repository&gt;/resource/virtual/build/definitions, the parameter wrapper in the query
    /// string (in the body for a POST). The reply is plain JSON rather than a service envelope;
    /// where the method has a CustomEnvelope, the reply is wrapped in its prefix and suffix before
    /// it is read into the return type. A PUT sends its JSON body as text/json.
    /// </summary>
    public class BuildRestInvocationProxy : RepositoryRestInvocationProxy
    {
        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            BuildRestInvocationProxy restProxy = new BuildRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal BuildRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            String parameters = GenerateParameters(mc);
            uri = GetBaseURI() + EvaluateServiceName(mc) + "/" + EvaluateMethodName(mc);
            if (EvaluateHttpMethod(mc) == "POST")
            {
                body = parameters;
            }
            else
            {
                body = String.Empty;
                if (!String.IsNullOrEmpty(parameters))
                {
                    uri += "?" + parameters;
                }
            }
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            if (rs.Request.Method == "PUT")
            {
                rs.Request.ContentType = "text/json; charset=utf-8";
            }
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            System.Type returnType = ((MethodInfo)mc.MethodBase).ReturnType;
            String json = Encoding.UTF8.GetString(response);
            if (returnType == typeof(void) || String.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            foreach (object attribute in mc.MethodBase.GetCustomAttributes(typeof(CustomEnvelopeAttribute), false))
            {
                CustomEnvelopeAttribute envelope = (CustomEnvelopeAttribute)attribute;
                json = envelope.Prefix + json + envelope.Suffix;
            }
            return Deserializer.ReadObject(json, returnType);
        }
    }
}
