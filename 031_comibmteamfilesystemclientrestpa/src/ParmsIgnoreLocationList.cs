/*
 * Lists paths under a sandbox root; the recursion flag is a plain Boolean, so it defaults to
 * false.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreLocationList")]
public class ParmsIgnoreLocationList : IValidatingParameterWrapper 
{
	public string sandboxRoot;
	public String[] paths;
	public Boolean recurseIntoSubdirectories;
}
}
