/*
 * Names a workspace and component, holds folder item ids and new names as two separate string
 * arrays, and takes an optional change set comment.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRenameFolderRequest")]
    public class ParmsRenameFolderRequest : IParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string[] renameFolderItemIds = null;
		public string[] newNames = null;
		public string changeSetComment = null;
    }
}
