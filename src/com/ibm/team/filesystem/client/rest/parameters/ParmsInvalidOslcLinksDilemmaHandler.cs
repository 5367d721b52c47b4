/*
 * Parameter record holding one general instruction string, tagged with its service name, with no
 * other fields.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidOslcLinksDilemmaHandler")]
    public class ParmsInvalidOslcLinksDilemmaHandler : IValidatingParameterWrapper
    {
        public String generalInstruction;
    }
}
