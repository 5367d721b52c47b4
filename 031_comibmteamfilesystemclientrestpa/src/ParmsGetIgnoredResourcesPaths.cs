/*
 * Gives a sandbox root, an array of root paths and an int depth that defaults to zero when unset.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetIgnoredResourcesPaths")]
public class ParmsGetIgnoredResourcesPaths : IValidatingParameterWrapper 
{
	public string sandboxRoot;
	public String[] roots;
	public int depth;

}
}
