/*
 * Names one file to load: where it goes in the sandbox, and which component, versionable item,
 * item state and type it comes from.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFileRequest")]
	public class ParmsLoadFileRequest : IParameterWrapper
	{		
		public string sandboxPath = null;
		public string filePath = null;
		public string componentItemId = null;		
		public string versionableItemId= null;
		public string versionableItemStateId= null;
		public string versionableItemType= null;
	}
}
