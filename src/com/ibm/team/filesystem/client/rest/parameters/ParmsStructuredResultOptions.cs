/*
 * Carries one plain bool, defaultOptions, which is false unless a caller sets it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsStructuredResultOptions")]
    public class ParmsStructuredResultOptions : IParameterWrapper
    {
		public bool defaultOptions = false;
    }
}
