/*
 * Carries a work item's item and state IDs plus arrays of link target item IDs and link types.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetHasWorkItemChanged : IParameterWrapper {
	public string itemId;
	public string stateId;
	public string[] targetLinkItemIds;
	public string[] targetLinkTypes;
}
}
