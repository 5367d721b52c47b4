/*
 * Parameter record whose only content is an array of repository URI strings, tagged with its
 * service name.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGlobalConfigurationDialog")]
    public class ParmsGlobalConfigurationDialog : IValidatingParameterWrapper
    {
        public String[] repositoryUris;
    }
}
