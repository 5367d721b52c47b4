/*
 * Carries the IDs of the work items to delete.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostDeleteWorkItems : IParameterWrapper {
	public string[] workItemIds;
}
}
