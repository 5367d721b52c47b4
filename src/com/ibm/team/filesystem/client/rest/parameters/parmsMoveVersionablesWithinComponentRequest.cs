/*
 * Moves ParmsVersionable items under parent folders within one component of a workspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesWithinComponentRequest")]
	public class ParmsMoveVersionablesWithinComponentRequest : IParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public ParmsVersionable[] versionablesToMove = null;
		/// <summary>
		/// This line declares two fields: the parent folder item IDs and the change set comment.
		/// </summary>
		public string[] parentFolderItemIds = null;		public string changeSetComment = null;
	}
}
