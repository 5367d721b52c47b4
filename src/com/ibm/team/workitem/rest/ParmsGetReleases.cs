/*
 * Carries a project area; includeArchived is a plain bool, false when unset.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetReleases : IParameterWrapper {
	public string projectAreaItemId;
	public bool includeArchived;
}
}
