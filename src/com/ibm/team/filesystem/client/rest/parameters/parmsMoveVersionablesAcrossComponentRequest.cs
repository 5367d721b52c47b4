/*
 * Same shape as ParmsMoveAcrossComponentRequest, except the items to move are ParmsVersionable
 * objects rather than folder item ID strings; source and target change sets each take a comment.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesAcrossComponentRequest")]
	public class ParmsMoveVersionablesAcrossComponentRequest : IParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string sourceComponentItemId = null;
		public ParmsVersionable[] versionablesToMove = null;
		public string targetComponentItemId = null;
		public string[] parentFolderItemIds = null;
		public string sourceChangeSetComment = null;
		public string targetChangeSetComment = null;
	}
}
