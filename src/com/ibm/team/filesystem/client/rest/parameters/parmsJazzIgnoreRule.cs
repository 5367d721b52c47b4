/*
 * One ignore rule: a pattern applied within a directory path of a sandbox root, with a scope
 * string; every field starts null.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule")]
	public class ParmsJazzIgnoreRule : IParameterWrapper
	{
		public string sandboxRoot = null;
		public string directoryPath = null;
		public string pattern = null;
		public string scope = null;
	}
}
