/*
 * Holds one plain bool, computeFully, which defaults to false and so, unlike the nullable flags
 * elsewhere, can never read as unset.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRegisteredSandboxes")]
    public class ParmsRegisteredSandboxes : IValidatingParameterWrapper
    {
		public bool computeFully = false;
    }
}
