/*
 * Carries only a repository URL string, which is null until a caller sets it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsTeamRepository")]
    public class ParmsTeamRepository : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
    }
}
