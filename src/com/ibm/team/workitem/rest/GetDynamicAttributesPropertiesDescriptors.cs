/*
 * Carries the project area item ID for a dynamic attribute descriptor request.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class GetDynamicAttributesPropertiesDescriptors : IParameterWrapper {
	public string projectAreaItemId;
}
}
