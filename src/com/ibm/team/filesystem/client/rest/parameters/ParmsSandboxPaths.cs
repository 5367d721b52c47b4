/*
 * Lists paths to resolve and a plain bool, false by default, for including sandboxes that are not
 * registered.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxPaths")]
    public class ParmsSandboxPaths : IValidatingParameterWrapper
    {
		public bool includeNonRegisteredSandboxes = false;
		public string[] pathsToResolve = null;
    }
}
