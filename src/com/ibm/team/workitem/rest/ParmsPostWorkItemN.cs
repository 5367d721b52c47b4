/*
 * Carries a single string array of work item post parameters.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostWorkItemN : IParameterWrapper {
	public string[] postWorkItemParams;
}
}
