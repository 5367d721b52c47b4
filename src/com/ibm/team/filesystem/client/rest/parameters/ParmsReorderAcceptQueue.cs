/*
 * Like ParmsRemoveFromAcceptQueue, it names a workspace, a component and entry ids, and adds
 * afterId as a single string id.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsReorderAcceptQueue")]
    public class ParmsReorderAcceptQueue : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string[] ids = null;
		public string afterId = null;
    }
}
