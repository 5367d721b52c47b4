/*
 * Carries the project area item ID for a cache token request.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParamsGetDynaCacheToken : IParameterWrapper {
	public string projectAreaItemId;
}
}
