/*
 * Carries a single ID for a cached work item state lookup.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetDynaCacheWorkItemStateId : IParameterWrapper {
	public string id;
}
}
