/*
 * Carries the project area checked for time remaining use.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetUsesTimeRemaining : IParameterWrapper {
	public string projectAreaItemId;
}
}
