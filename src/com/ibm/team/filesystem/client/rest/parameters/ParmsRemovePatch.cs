/*
 * Lists pending patch ids as a string array, which is null when no array is assigned.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRemovePatch")]
    public class ParmsRemovePatch : IValidatingParameterWrapper
    {
		public string[] pendingPatchIds = null;
    }
}
