/*
 * Carries the item ID of an attachment as a request parameter.
 */
namespace com.ibm.team.workitem.common.rest.internalrest {
using com.ibm.team.foundation.dtos;



public class Attachmentparams : IParameterWrapper {
	public string itemId;
}
}
