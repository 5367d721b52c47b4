/*
 * Carries the project area, query type and attribute identifier for a presentation lookup.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParametersGetPresentation : IParameterWrapper {
	public string projectAreaItemId;
	public string queryType;
	public string attributeIdentifier;
}
}
