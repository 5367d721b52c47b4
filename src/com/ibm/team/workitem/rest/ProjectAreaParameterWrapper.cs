/*
 * Carries a project area item ID and an optional count flag.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ProjectAreaParameterWrapper : IParameterWrapper {
	public bool? includeCount;
	public string projectAreaItemId;
}
}
