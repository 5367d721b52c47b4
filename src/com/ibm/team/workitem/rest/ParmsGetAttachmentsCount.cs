/*
 * Carries the work item ID whose attachments are counted.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetAttachmentsCount : IParameterWrapper {
	public string workItemId;
}
}
