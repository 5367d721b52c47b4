/*
 * Names one local conflict by the component item ID and versionable item ID it concerns.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve")]
	public class ParmsLocalConflictToResolve : IParameterWrapper
	{
		public string componentItemId = null;
		public string versionableItemId = null;
	}
}
