/*
 * Sends a list of entries, each naming a workspace, component id, versionable id and versionable
 * type. The entry type is nested inside this class and implements only IParameterWrapper.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsFindShareablesList")]
public class ParmsFindShareablesList : IValidatingParameterWrapper 
{
	public ParmsFindShareable[] entries;

	public class ParmsFindShareable : IParameterWrapper
	{
		public ParmsWorkspace workspace;
		public string componentItemId;
		public string versionableItemId;
		public string versionableItemType;
	}
}

}
