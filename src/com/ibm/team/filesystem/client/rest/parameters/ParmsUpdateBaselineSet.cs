/*
 * Refers to a baseline set and carries a name and a comment, item handles for an iteration and a
 * release, and a promotion workspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaselineSet")]
	public class ParmsUpdateBaselineSet : IValidatingParameterWrapper
	{
		public ParmsBaselineSet baselineSet;
		public string name;
		public string comment;
		public ParmsItemHandle iteration;
		public ParmsWorkspace promotionWorkspace;
		public ParmsItemHandle release;
	}
}
