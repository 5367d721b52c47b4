/*
 * Pairs a workspace with an array of ParmsJazzIgnoreRule entries, each naming a sandbox root,
 * directory, pattern and scope.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreRuleList")]
	public class ParmsIgnoreRuleList : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public ParmsJazzIgnoreRule[] rules = null;		
	}
}
