/*
 * Carries a contributor item ID and a project area item ID.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetIsContributorMemberOf : IParameterWrapper {
	public string contributorItemId;
	public string projectAreaItemId;
}
}
