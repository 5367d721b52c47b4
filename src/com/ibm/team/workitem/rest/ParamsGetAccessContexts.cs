/*
 * Carries a project area, a work item, a name filter, a result cap and a context ID; maxResults is
 * a plain int, so it is 0 when never set.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParamsGetAccessContexts : IParameterWrapper {
	public string projectAreaItemId;
	public string workItemItemId;
	public string nameFilter;
	public int maxResults;
	public string contextId;
}
}
