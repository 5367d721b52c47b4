/*
 * Carries a project area, a query type and an optional include-children flag.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParametersGetAttributeTree : IParameterWrapper {
	public string projectAreaItemId;
	public string queryType;
	public bool? includeChildren;
}
}
