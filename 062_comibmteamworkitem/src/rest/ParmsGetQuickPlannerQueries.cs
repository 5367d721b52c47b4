namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



using com.ibm.team.workitem.common.model;

public class ParmsGetQuickPlannerQueries : IParameterWrapper {
	public string projectAreaItemId;
	/// <summary>
	/// Scope values are given as int, the same way as in ParmsGetScopedQueries.
	/// </summary>
	public int? scope;
	public string scopeItemId;
	public bool? includeExpression;
}
}
