/*
 * Carries a project area and an ID naming cache entries to invalidate.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostDynaCacheInvalidateEntries : IParameterWrapper {
	public string projectAreaItemId;
	public string id;
}
}
