/*
 * Asks for one component's accept queue in a workspace, with paging given by a
 * ParmsIndexedPageDescriptor from this same folder.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetAcceptQueue")]
	public class ParmsGetAcceptQueue : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public ParmsIndexedPageDescriptor acceptQueuePageDescriptor = null;
	}
}
