/*
 * Carries arrays of item IDs and IDs, a project area, and optional expression and count flags.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetQueries : IParameterWrapper {
	public string[] itemIds;
	public string[] ids;
	public bool? includeExpression;
	public bool? includeCount;
	public string projectAreaItemId;
}
}
