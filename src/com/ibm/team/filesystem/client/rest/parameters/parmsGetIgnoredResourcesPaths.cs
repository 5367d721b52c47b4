/*
 * Asks about ignored resources under a sandbox root for the given root paths, down to an int depth
 * that defaults to zero.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetIgnoredResourcesPaths")]
	public class ParmsGetIgnoredResourcesPaths : IValidatingParameterWrapper
	{		
		public string sandboxRoot;
		public string[] roots;
		public int depth;
	}
}
