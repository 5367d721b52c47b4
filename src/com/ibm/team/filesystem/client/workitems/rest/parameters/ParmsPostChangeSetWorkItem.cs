/*
 * Names a change set by repository URL, id and workspace id, and names a work item by its own
 * repository URL and item id.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostChangeSetWorkItem")]
    public class ParmsPostChangeSetWorkItem : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string wiRepositoryUrl = null;
		public string changeSetId = null;
		public string workItemItemId = null;
		public string workspaceId = null;
    }
}
