/*
 * Describes a new workspace or stream by repository URL, name, description, owning process area id
 * and type, read scope, lock patterns, and an optional ParmsWorkspace named seed.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPostWorkspace")]
    public class ParmsPostWorkspace : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string name = null;
		public string description = null;
		public bool? isStream = null;
		public string processAreaId = null;
		public string processAreaType = null;
		public ParmsReadScope readScope = null;
		public string autoFileLockPatterns = null;
		public ParmsWorkspace seed = null;
    }
}
