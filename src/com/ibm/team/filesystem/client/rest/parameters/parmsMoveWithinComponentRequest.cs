/*
 * Moves folders, by item ID, under parent folders within one component of a workspace, recording a
 * single change set comment.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveWithinComponentRequest")]
	public class ParmsMoveWithinComponentRequest : IParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string[] toMoveFolderItemIds = null;
		public string[] parentFolderItemIds = null;
		public string changeSetComment = null;
	}
}
