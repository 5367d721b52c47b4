/*
 * The field is spelled inputID, with a capital D, while sibling types use inputId.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsInputNameCE")]
	public class ParmsInputNameCE : IValidatingParameterWrapper
	{
		public string inputID;
	}
}
