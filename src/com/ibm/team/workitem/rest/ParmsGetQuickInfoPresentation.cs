/*
 * Carries a project area, a configuration ID and a work item type ID.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetQuickInfoPresentation : IParameterWrapper {
	public string projectAreaItemId;
	public string configurationId;
	public string workItemTypeId;
}
}
