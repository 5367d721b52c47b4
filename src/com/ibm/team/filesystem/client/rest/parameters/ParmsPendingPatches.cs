/*
 * Pairs a repository URL with a ParmsResolveChangeSet settings object, and either stays null
 * unless a caller assigns it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPendingPatches")]
    public class ParmsPendingPatches : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public ParmsResolveChangeSet settings = null;
    }
}
