/*
 * Loads chosen folders, files and symbolic links of one workspace component into a sandbox, under
 * a relative load path. The three item kinds sit in separate ID arrays.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadComponentVersionables")]
	public class ParmsLoadComponentVersionables : IParameterWrapper
	{
		public string sandboxPath = null;
		public string relativeLoadPath = null;
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string[] folderItemIds = null;
		public string[] fileItemIds = null;
		public string[] symbolicLinkItemIds = null;
	}
}
