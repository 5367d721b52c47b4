/*
 * Carries a project area, an optional numeric scope with its item ID, and an expression flag.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




public class ParmsGetQuickPlannerQueries : IParameterWrapper {
	public string projectAreaItemId;
	public int? scope;
	public string scopeItemId;
	public bool? includeExpression;
}
}
