/*
 * Sends a list of ParmsFindShareable entries, each naming a versionable item through a workspace
 * or baseline, a repository URL, a component and an item ID and type.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsFindShareablesList")]
	public class ParmsFindShareablesList : IValidatingParameterWrapper
	{
		public ParmsFindShareable[] entries = null;

		/// <summary>
		/// Nested entry type; unlike the outer class it has no RestServiceName attribute and
		/// implements only IParameterWrapper.
		/// </summary>
		public class ParmsFindShareable : IParameterWrapper
		{
			public ParmsWorkspace workspace = null;
			public ParmsBaseline baseline = null;
			public string repositoryURL;
			public string componentItemId = null;
			public string versionableItemId = null;
			public string versionableItemType = null;
		}
	}
}
