/*
 * Carries a project area and optional flags for archived and deliverable iterations.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetIterations : IParameterWrapper {
	public string projectAreaItemId;
	public bool? includeArchived;
	public bool? requireDeliverable;
}
}
