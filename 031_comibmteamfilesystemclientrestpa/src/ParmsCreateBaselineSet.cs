/*
 * Requests a baseline set over a workspace minus excluded component ids, with a name and comment.
 * createNewBaselines is nullable and may stay null, while forceBaselineCreation defaults to false.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineSet")]
public class ParmsCreateBaselineSet : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String[] excludedComponentItemIds;
	public string name;
	public String comment;
	public Boolean? createNewBaselines;
	public Boolean forceBaselineCreation;
}
}
