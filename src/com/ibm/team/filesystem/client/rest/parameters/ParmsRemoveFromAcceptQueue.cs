/*
 * Picks a workspace and a component item id, then lists the queue entry ids to remove as a string
 * array.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveFromAcceptQueue")]
    public class ParmsRemoveFromAcceptQueue : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string[] ids = null;
    }
}
