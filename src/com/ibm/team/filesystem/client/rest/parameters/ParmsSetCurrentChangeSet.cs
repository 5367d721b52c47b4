/*
 * Names a workspace and the item id of the change set to make current there.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSetCurrentChangeSet")]
    public class ParmsSetCurrentChangeSet : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string changeSetItemId = null;
    }
}
