/*
 * Names a repository and a component, lists ParmsVersionable items, and adds a ParmsItemHandle
 * read context and a ParmsComponentSeed, all null until set.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSetVersionablePermissionsRequest")]
    public class ParmsSetVersionablePermissionsRequest : IValidatingParameterWrapper
    {
		public string repositoryUrl = null;
		public string componentItemId = null;
		public ParmsVersionable[] versionables = null;
		public ParmsItemHandle readContext = null;
		public ParmsComponentSeed seed = null;
    }
}
