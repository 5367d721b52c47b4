/*
 * Identifies a component by repository URL and item id, and carries optional new values for its
 * name, owner id and type, and read scope.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPutComponent")]
    public class ParmsPutComponent : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string componentItemId = null;
		public string name = null;
		public string newOwnerItemId = null;
		public ParmsReadScope readScope = null;
		public string newOwnerItemType = null;
    }
}
