namespace com.ibm.team.workitem.rest {

using System;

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

public class ParmsPostWorkItem : IParameterWrapper {
	/**
	 * If specified, we are saving an existing work item.
	 * If null (and then 'id' is null as well), we are writing a new work item.
	 */
	public string itemId;
	/**
	 * All work item operations are disabled when starting a link-editing session on a work item.
	 * A pessimistic concurrency mechanism is used to prevent another session from editing targets at the same time
	 * as the work item itself.  Each edit session on a target has a stateId.  While such a 'link edit session' is active
	 * only work item operations having the same stateId are permitted: e.g. modifing the targets in a work item query.
	 */
	public string stateId;
	/// <summary>
	/// id and itemId both null means a new work item.
	/// </summary>
	public string id;
	public string projectAreaItemId;
	public string summary;
	/**
	 * If 'id' is specified, this is the item id of an IWorkflowState.  Its effect is to change the work item's state.
	 * If specified and 'id' is not, this parameter specifies the initial state of a new work item.
	 * If 'id' is not specified and 'state' is not either, then the new work item reverts to its default initial state.
	 * The value of 'state', whether specified by the client or the new work item's default value, must either be one of the work item's
	 * ENTRY states, or INITIAL state, else InvalidWorkflowStateException is thrown.
	 */
	public string state;
	/**
	 * If 'state' is specified, this is the item id of an IResolution.  Its effect is to change the work item's resolution.
	 * If specified and 'id' is not, this parameter specifies the initial state of a new work item.
	 * If 'id' is specified and this parameter is null, the work item is unresolved.
	 * If 'id' is not specified and 'state' is not either, then the new work item reverts to its default initial state.
	 * The value of 'state', whether specified by the client or the new work item's default value, must either be one of the work item's
	 * ENTRY states, or INITIAL state, else InvalidWorkflowStateException is thrown.
	 */
	public string resolution;
	/// <summary>
	/// type, severity and priority are given as identifiers.
	/// </summary>
	public string type;
	public string severity;
	/**
	 * Attribute for what build a bug was found.
	 * The id format is determined by the particular type and its specialization.
	 * Specifically:
	 * if the deliverable is a build deliverable, then the format is given by IBuildResultHandle.toRepositoryString().
	 * For other types, including the defaul type, if deliverable is unspecified, then null should be passed in for this parameter.
	 * Passing a String which is an invalid ID result in a work item which doesn't have a foundIn attribute that resolves.
	 */
	public string foundIn;
	public string categoryItemId;
	public string ownerItemId;
	public string priority;
	public string intervalItemId;
	public string description;
	public string tags;
	/// <summary>
	/// duration and dueDate are value types, so when omitted they are sent as 0.
	/// </summary>
	public int duration;
	public long dueDate;
	public string comment;
	/// <summary>
	/// The link arrays hold the ids of the targets for each link type.
	/// </summary>
	public string[] addSubscriber;
	public string[] removeSubscriber;
	public string[] blocks;
	public string[] children;
	public string[] parent;
	public string[] dependsOn;
	public string[] duplicateOf;
	public string[] related;
	public string[] addAttachment;
	public string[] removeAttachment;
	/// <summary>
	/// attributeIdentifiers and attributeValues are aligned by index.
	/// </summary>
	public string[] attributeIdentifiers;
	public string[] attributeValues;
	public string[] updateApproval;
}
}
