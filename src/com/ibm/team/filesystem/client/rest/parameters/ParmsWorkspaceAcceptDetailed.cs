/*
 * Extends the target and source workspace pair with arrays of baseline, change set and component
 * item ids.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceAcceptDetailed")]
	public class ParmsWorkspaceAcceptDetailed : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsWorkspace sourceWorkspace;
		public string[] baselineItemIds;
		public string[] changeSetItemIds;
		public string[] componentItemIds;
		/// <summary>
		/// Both flags are non-nullable bools, so they default to false when not set.
		/// </summary>
		public bool hierarchicalAccept;
		public bool sourceWorkspaceExplicit;
	}
}
