/*
 * Describes delivering whole components, listed by item ID, from one workspace to another, with
 * two plain bool options that default to false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverComponents")]
	public class ParmsDeliverComponents : IParameterWrapper
	{
		public ParmsWorkspace sourceWorkspace;
		public ParmsWorkspace targetWorkspace;
		public string[] componentItemIds;
		public bool hierarchicalDeliver;
		public bool sourceWorkspaceExplicit;
	}
}
