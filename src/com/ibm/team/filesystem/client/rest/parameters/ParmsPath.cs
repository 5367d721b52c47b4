/*
 * Carries a sandbox path and a relative path as strings, both null until a caller sets them.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPath")]
    public class ParmsPath : IValidatingParameterWrapper
    {
		public string sandboxPath = null;
		public string relativePath = null;
    }
}
