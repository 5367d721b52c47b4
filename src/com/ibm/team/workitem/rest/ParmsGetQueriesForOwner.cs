/*
 * Carries an owner, a project area and an optional count flag.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetQueriesForOwner : IParameterWrapper {
	public string ownerItemId;
	public bool? includeCount;
	public string projectAreaItemId;
}
}
