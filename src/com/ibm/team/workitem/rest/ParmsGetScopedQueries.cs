/*
 * Carries a project area, an optional numeric scope with its item ID, and flags for counts, parent
 * scopes and cross-repository query suppression.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




public class ParmsGetScopedQueries : IParameterWrapper {
	public string projectAreaItemId;
	public int? scope;
	public string scopeItemId;
	public bool? includeCount;
	public bool? includeParentScopes;
	public bool? suppressCrossRepoQueries;
}
}
