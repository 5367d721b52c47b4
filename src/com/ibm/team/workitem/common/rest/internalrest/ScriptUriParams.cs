/*
 * Carries the project area item ID for a script URI request.
 */
namespace com.ibm.team.workitem.common.rest.internalrest {
using com.ibm.team.foundation.dtos;



public class ScriptUriParams : IParameterWrapper {
	public string projectAreaItemId;
}
}
