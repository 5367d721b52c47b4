/*
 * One entry of ParmsShare that targets a workspace component and change set, a parent folder or
 * new folder path, a sandbox path, the items to share as strings, and ParmsJazzIgnoreRule entries.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsShareRequest")]
    public class ParmsShareRequest : IParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string componentName = null;
		public string changeSetItemId = null;
		public string parentFolderItemId = null;
		public string newFolderPath = null;
		public string sandboxPath = null;
		public string[] itemsToShare = null;
		public ParmsJazzIgnoreRule[] ignoreRules = null;
    }
}
