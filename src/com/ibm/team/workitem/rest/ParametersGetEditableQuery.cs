/*
 * Carries the project area, query type and item ID of an editable query.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParametersGetEditableQuery : IParameterWrapper {
	public string projectAreaItemId;
	public string queryType;
	public string itemId;
}
}
