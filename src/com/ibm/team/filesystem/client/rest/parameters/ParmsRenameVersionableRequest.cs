/*
 * Mirrors ParmsRenameFolderRequest but identifies items as ParmsVersionable objects instead of id
 * strings, keeping newNames as a separate string array and an optional change set comment.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRenameVersionableRequest")]
    public class ParmsRenameVersionableRequest : IParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public ParmsVersionable[] versionablesToRename = null;
		public string[] newNames = null;
		public string changeSetComment = null;
    }
}
