/*
 * Names a sandbox path, a workspace and a component, plus an array of versionable item ids, for
 * one ParmsUndoLocalChanges entry.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoLocalChangesRequest")]
	public class ParmsUndoLocalChangesRequest : IParameterWrapper
	{
		public string sandboxPath;
		public ParmsWorkspace workspace;
		public string componentItemId;
		public string[] versionableItemIds;
	}
}
