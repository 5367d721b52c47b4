/*
 * Loads a single versionable from a workspace component into a sandbox, with a relative path and
 * an alternativeName; its type and item ID pick the versionable.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadVersionable")]
	public class ParmsLoadVersionable : IParameterWrapper
	{
		public string sandboxPath = null;
		public string relativeLoadPath = null;
		public string alternativeName = null;
		public ParmsWorkspace workspace = null;
		public string componentItemId = null;
		public string versionableItemType = null;
		public string versionableItemId = null;
	}
}
