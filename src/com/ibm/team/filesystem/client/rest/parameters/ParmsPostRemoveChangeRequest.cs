/*
 * Names a change set by repository URL and id, names a target by repository URL and OSLC URI, and
 * adds an optional force flag.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPostRemoveChangeRequest")]
    public class ParmsPostRemoveChangeRequest : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string changeSetId = null;
		public string targetRepositoryUrl = null;
		public string targetOslcResourceUri = null;
		public bool? force = null;
    }
}
