/*
 * Pairs only a source and a target workspace, with no id list, unlike the component and change-set
 * deliver entries.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverWorkspace")]
public class ParmsDeliverWorkspace : IParameterWrapper 
{
	public ParmsWorkspace sourceWorkspace;
	public ParmsWorkspace targetWorkspace;
}
}
