/*
 * Carries one change set item id and an array of versionable item ids as plain public fields.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoChanges")]
	public class ParmsUndoChanges : IParameterWrapper
	{
		public string changeSetItemId;
		public string[] versionableItemIds;
	}
}
