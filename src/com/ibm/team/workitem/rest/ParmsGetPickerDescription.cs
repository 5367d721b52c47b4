/*
 * Carries a project area, a service document location and a work item link type ID.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetPickerDescription : IParameterWrapper {
	public string projectAreaItemId;
	public string serviceDocumentLocation;
	public string workItemLinkTypeId;
}
}
