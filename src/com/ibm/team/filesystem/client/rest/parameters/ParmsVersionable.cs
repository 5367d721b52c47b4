/*
 * Identifies one versionable by an item id and a type string, both stored as plain strings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsVersionable")]
	public class ParmsVersionable : IParameterWrapper
	{
		public string itemId;
		public string versionableItemType;
	}
}
