/*
 * Names one workspace with three nullable flags, for refresh, including components and including
 * flow targets, each null when unset; ParmsGetWorkspaceDetails sends an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspace")]
public class ParmsGetWorkspace : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public Boolean? refresh;
	public Boolean? includeComponents;
	public Boolean? includeFlowTargets;

}
}
