/*
 * Parameter record holding a link type string and a description link string, tagged with its
 * service name.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParamsOSLCLink")]
    public class ParamsOSLCLink : IValidatingParameterWrapper
    {
        public String linkType;
        public String descLink;
    }
}
