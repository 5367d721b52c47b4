/*
 * Carries the project area whose process area hierarchy is requested.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetProcessAreaHierarchy : IParameterWrapper {
	public string projectAreaItemId;
}
}
