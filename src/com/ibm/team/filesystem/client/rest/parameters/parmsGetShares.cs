/*
 * Looks up shares by sandbox path, workspace and component item ID; all three fields start null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetShares")]
	public class ParmsGetShares : IValidatingParameterWrapper
	{
		public string sandboxPath = null;
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
	}
}
