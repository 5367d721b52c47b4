/*
 * Describes one ignore rule as a pattern and scope, given with a directory path and a sandbox
 * root.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule")]
public class ParmsJazzIgnoreRule : IParameterWrapper 
{
	public string sandboxRoot;
	public String directoryPath;
	public string pattern;
	public string scope;

}
}
