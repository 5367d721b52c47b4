namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to pass back a DTO of the work item state from the server
 * to the client and is also used to save the items changed states back to the server.
 * This DTO operates in the place and time stead of the ServerUserLinkDTO that is
 * deprecated. The related work item get operation is not exposed because in that case
 * the savetoken is generated on a call by call basis, whereas the savetoken must be
 * generated once when resolving the work item and then subsequently post back to the
 * server alongside all changes made to that state of the work item. This is a performance
 * optimization so that we avoid the overhead of having to go back to the server and validate
 * that the state of the work item has not been changed.
 */

public class ParmsPostSplitWorkItem : IParameterWrapper {
	/// <summary>
	/// stateId must match the active link-edit session's stateId.
	/// </summary>
	public string itemId;
	public string stateId;
	public string id;
	public string projectAreaItemId;
	/// <summary>
	/// newOwnerId sets the owner of the work item split off.
	/// </summary>
	public string newOwnerId;
	public bool? absoluteURIs;
}
}
