/*
 * Names a sandbox by path and lists paths within it as a string array, both null by default.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRecomputeLocalChanges")]
    public class ParmsRecomputeLocalChanges : IValidatingParameterWrapper
    {
		public string sandboxPath = null;
		public string[] paths = null;
    }
}
