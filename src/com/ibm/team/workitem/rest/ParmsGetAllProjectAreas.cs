/*
 * Carries project area listing options; both flags are plain bools, so they default to false when
 * unset.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetAllProjectAreas : IParameterWrapper {
	public bool hideArchivedProjects;
	public bool onlyArchivedProjects;
	public string nameFilter;
}
}
