/*
 * Carries only the repository URL to log out of.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLogout")]
	public class ParmsLogout : IValidatingParameterWrapper
	{
		public string repositoryUrl;
	}
}
