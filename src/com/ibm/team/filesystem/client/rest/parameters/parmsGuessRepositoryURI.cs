/*
 * Carries one repository ID string, null by default, from which a repository URI is to be found.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGuessRepositoryURI")]
	public class ParmsGuessRepositoryURI: IValidatingParameterWrapper
	{
		public string repositoryId = null;
	}
}
