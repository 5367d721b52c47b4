/*
 * Takes a workspace, an array of ParmsChangesToRelocate entries, and the item id of the change set
 * that is their target.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRelocateChanges")]
    public class ParmsRelocateChanges : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public ParmsChangesToRelocate[] changesToRelocate = null;
		public string targetChangeSetItemId = null;
    }
}
