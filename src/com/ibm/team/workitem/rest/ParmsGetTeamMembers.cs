/*
 * Carries a project area and an array of user item IDs to force in.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetTeamMembers : IParameterWrapper {
	public string projectAreaItemId;
	public string[] forcedUserItemIds;
}
}
