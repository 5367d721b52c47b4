/*
 * Wraps one refresh mode string, and several request types here embed it as their preoperation
 * refresh setting.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh")]
    public class ParmsPreOperationRefresh : IValidatingParameterWrapper
    {
		public string refreshMode = null;
    }
}
