/*
 * Lists full resource paths as strings and adds a nullable computeFully flag, unlike the plain
 * bool in ParmsRegisteredSandboxes.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResourceProperties")]
    public class ParmsResourceProperties : IValidatingParameterWrapper
    {
		public string[] fullResourcePaths = null;
		public bool? computeFully = null;
    }
}
