/*
 * Carries a project area and attribute ID, plus optional flags for archived values and planned-for
 * restriction.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetAllQueryableValues : IParameterWrapper {
	public string projectAreaItemId;
	public string attributeId;
	public bool? includeArchived;
	public bool? restrictPlannedFor;
}
}
