/*
 * Describes one baseline to create by workspace, component item id, name and comment;
 * ParmsCreateBaselines sends an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineRequest")]
public class ParmsCreateBaselineRequest : IParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String componentItemId;
	public string name;
	public String comment;
}
}
