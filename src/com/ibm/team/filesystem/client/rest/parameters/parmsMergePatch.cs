/*
 * Carries only the IDs of the pending patches to merge.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMergePatch")]
	public class ParmsMergePatch : IValidatingParameterWrapper
	{
		public string[] pendingPatchIds;
	}
}
