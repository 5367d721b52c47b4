/*
 * Moves one resource from source to dest, both given with the sandbox path they belong to.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveResource")]
	public class ParmsMoveResource : IParameterWrapper
	{
		public string sandboxPath;		
		public string source;		
		public string dest;	
	}
}
