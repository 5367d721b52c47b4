/*
 * Requests change sets by item ID from one repository, with resolve settings in a
 * ParmsResolveChangeSet and an includeLinked flag defaulting to false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets")]
	public class ParmsGetChangeSets : IValidatingParameterWrapper
	{
		public string repositoryUrl = null;
		public string[] changeSetItemIds = null;
		public ParmsResolveChangeSet settings = null;
		public bool includeLinked = false;
	}
}
