/*
 * Carries the project ID and category for an attachment URI request.
 */
namespace com.ibm.team.workitem.common.rest.internalrest {
using com.ibm.team.foundation.dtos;



public class AttachmentUriParams : IParameterWrapper {
	public string projectId;
	public string category;
}
}
