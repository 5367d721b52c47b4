/*
 * Names change sets and baselines by item id, in two separate arrays, to go from a source
 * workspace to a target workspace.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverChangeSetsOrBaselines")]
public class ParmsDeliverChangeSetsOrBaselines : IParameterWrapper 
{
	public ParmsWorkspace sourceWorkspace;
	public ParmsWorkspace targetWorkspace;
	public String[] changeSetItemIds;
	public string[] baselineItemIds;
}
}
