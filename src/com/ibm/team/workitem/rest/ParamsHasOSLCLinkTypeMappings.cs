/*
 * Carries the project area item ID for a link type mapping check.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParamsHasOSLCLinkTypeMappings : IParameterWrapper {
	public string projectAreaItemId;
}
}
