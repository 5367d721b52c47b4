/*
 * Declares two parameter records that each carry an array of full resource paths.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResourceOutgoingLinksProperties")]
    public class ParmsResourceOutgoingLinksProperties : IValidatingParameterWrapper
    {
        public String[] fullResourcePaths;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResourceIncomingLinksProperties")]
    public class ParmsResourceIncomingLinksProperties : IValidatingParameterWrapper
    {
        /// <summary>
        /// Only the incoming-links record carries this extra context string alongside the paths.
        /// </summary>
        public String gcContext;
        public String[] fullResourcePaths;
    }

}
