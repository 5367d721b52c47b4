/*
 * Pairs a workspace with the component item ids that the change is scoped to.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsFlowTargetChange")]
public class ParmsFlowTargetChange : IParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String[] scopedComponentItemIds;

}
}
