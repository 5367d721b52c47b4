/*
 * Names a change set by repository, id and workspace, names a target by OSLC URI, label,
 * repository URI and id, and adds an optional force flag.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPostAddChangeRequest")]
    public class ParmsPostAddChangeRequest : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string changeSetId = null;
		public string workspaceId = null;
		public string targetOslcResourceUri = null;
		public string targetLabel = null;
		public string targetRepositoryURI = null;
		public string targetRepoId = null;
		public bool? force = null;
    }
}
