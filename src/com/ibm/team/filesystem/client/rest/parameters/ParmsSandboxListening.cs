/*
 * Carries one plain bool, enable, which is false unless a caller sets it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxListening")]
    public class ParmsSandboxListening : IValidatingParameterWrapper
    {
		public bool enable = false;
    }
}
