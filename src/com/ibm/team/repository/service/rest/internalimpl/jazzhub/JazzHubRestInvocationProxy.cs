/*
 * A repository REST proxy that decodes each response as UTF-8 text and parses it with
 * Deserializer.DeserializeRawJSON, instead of passing it to the base class's response processing.
 * CreateServerRestProxy builds an instance for interface T and returns its remoting transparent
 * proxy cast to T.
 */
using System;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using System.Text;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.service.jsondeserializer;

namespace com.ibm.team.repository.service.rest.internalimpl.jazzhub
{
    public class JazzHubRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Create a proxy to represent a rest service.
        /// </summary>
        /// <param name="myType">The type of the interface.</param>
        /// <param name="repository"></param>
        public JazzHubRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            JazzHubRestInvocationProxy restProxy = new JazzHubRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            // Decodes the whole response as UTF-8 before parsing, and returns the parsed object as
            // it is, with no conversion to the interface method's return type here.
            return Deserializer.DeserializeRawJSON(Encoding.UTF8.GetString(response));
        }
    }
}
