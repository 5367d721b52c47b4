/*
 * Identifies one item by its ID string together with its type name and type namespace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsItemHandle")]
	public class ParmsItemHandle : IValidatingParameterWrapper
	{
		public string itemId;
		public string itemTypeName;
		public string itemTypeNamespace;
	}
}
