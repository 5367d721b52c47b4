/*
 * Names a workspace, a component, a versionable, a contributor id and a source workspace for one
 * lock entry.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnlock")]
	public class ParmsUnlock : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string componentItemId;
		/// <summary>
		/// This is a plain bool, so it is false whenever it is not set.
		/// </summary>
		public bool unlockComponentHierarchy;
		public ParmsVersionable versionable;
		public string contributorItemId;
		public ParmsWorkspace sourceWorkspace;
	}
}
