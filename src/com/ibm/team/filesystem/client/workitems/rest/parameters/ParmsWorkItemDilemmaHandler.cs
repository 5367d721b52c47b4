/*
 * Carries a single instruction string for work items that cannot be reached.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItemDilemmaHandler")]
	public class ParmsWorkItemDilemmaHandler : IParameterWrapper
	{
		public string unreachableWorkItemInstruction;
	}
}
