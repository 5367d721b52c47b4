/*
 * Names a workspace and the change set item ids to remove, plus a nullable autoReleaseLocks flag
 * where null differs from false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveSuspendedChangeSets")]
    public class ParmsRemoveSuspendedChangeSets : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string[] changeSetItemIds = null;
		public bool? autoReleaseLocks = null;
    }
}
