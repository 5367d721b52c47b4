/*
 * Moves folders, listed by item ID, from a source component to a target component in one
 * workspace, under parent folders also listed by ID; each side gets its own change set comment.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveAcrossComponentRequest")]
	public class ParmsMoveAcrossComponentRequest : IParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string sourceComponentItemId = null;
		public string[] toMoveFolderItemIds = null;
		public string targetComponentItemId = null;
		public string[] parentFolderItemIds = null;
		public string sourceChangeSetComment = null;
		public string targetChangeSetComment = null;
	}
}
