/*
 * Extends ParmsGetAllStructuralChangesCE with one more field, componentItemId, so the inherited
 * request also carries a component's item ID.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetStructuralChangesCE")]
	public class ParmsGetStructuralChangesCE : ParmsGetAllStructuralChangesCE
	{
		public string componentItemId;
	}
}
