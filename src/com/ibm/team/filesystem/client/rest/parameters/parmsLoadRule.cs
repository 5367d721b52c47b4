/*
 * Offers three fields for a load rule, a file item ID, inline contents or a file string, along
 * with sandbox, workspace, component and a component ID filter.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadRule")]
	public class ParmsLoadRule : IParameterWrapper
	{
		public string sandboxPath = null;
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string loadRuleFileItemId = null;
		public string loadRuleFileContents = null;
		public string loadRuleFile = null;
		public string[] componentItemIdFilter = null;
	}
}
