/*
 * Sets attributes on a workspace as ParmsProperty entries and lists the attributes to unset as
 * plain strings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceCustomAttributes")]
	public class ParmsWorkspaceCustomAttributes : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsProperty[] setCustomAttrs;
		public string[] unsetCustomAttrs;
	}
}
