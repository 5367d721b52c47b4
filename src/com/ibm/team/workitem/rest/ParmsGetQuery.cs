/*
 * Carries one query's item ID or ID, a project area, and optional expression and count flags.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetQuery : IParameterWrapper {
	public string itemId;
	public string id;
	public bool? includeExpression;
	public bool? includeCount;
	public string projectAreaItemId;
}
}
