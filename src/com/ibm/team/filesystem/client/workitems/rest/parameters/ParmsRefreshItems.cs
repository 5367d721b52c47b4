/*
 * Lists work item ids as strings alongside a repository URL, and both start null.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsRefreshItems")]
    public class ParmsRefreshItems : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string[] workItemIds = null;
    }
}
