/*
 * Names change sets by item ID, and the repository URL they come from, to be opened.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsOpenCE")]
	public class ParmsOpenCE : IValidatingParameterWrapper
	{
		public string[] changeSetItemIds;
		public string repositoryUrl = null;
	}
}
