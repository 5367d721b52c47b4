/*
 * Lists sandbox paths as a string array, which is null until assigned.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxes")]
    public class ParmsSandboxes : IValidatingParameterWrapper
    {
		public string[] sandboxPaths = null;
    }
}
