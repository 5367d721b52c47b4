/*
 * Identifies a work item by id and repository URI; this field is repositoryUri, while
 * ParmsWorkspace uses repositoryUrl.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItem")]
	public class ParmsWorkItem : IValidatingParameterWrapper
	{
		public string workItemId;
		public string repositoryUri;
	}
}
