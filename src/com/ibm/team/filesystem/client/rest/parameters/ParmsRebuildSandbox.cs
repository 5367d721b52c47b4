/*
 * Carries only the path of the sandbox to rebuild, which is null until set.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRebuildSandbox")]
    public class ParmsRebuildSandbox : IValidatingParameterWrapper
    {
		public string sandboxPath = null;
    }
}
