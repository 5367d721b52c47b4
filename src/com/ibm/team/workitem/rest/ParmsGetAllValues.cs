namespace com.ibm.team.workitem.rest {

using System;

using com.ibm.team.foundation.dtos;




/// <summary>
/// Fetches or recomputes all of a work item's values, either for an existing item or for one
/// created with newWorkItem.
/// </summary>
public class ParmsGetAllValues : IParameterWrapper {
	/**
	 * Pass in item ID if we are saving an existing item.
	 */
	public string itemId;
	/**
	 * if specified, we will be creating a new work item, with attributes populated with 
	 * defaults from 
	 */
	public string newWorkItem;
	public string projectAreaItemId;
	/**
	 * If 'newWorkItem' is non-null, we are creating a new work item, so this parameter is IGNORED
	 * otherwise we are saving an existing one, so it is checked against the existing work item's category.
	 */
	public string categoryItemId;
	public string intervalItemId;
	// if the callers wants enumeration literal values for any attribute, pass the attribute id here
	public string[] ids;
	public string workflowActionId;
	public string resolutionId;
	public string typeId;
	public bool? ignoreDependencies;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
	public bool? includeArchived;
	/// <summary>
	/// contributorLimit is nullable, and when unset it is left to the server.
	/// </summary>
	public int? contributorLimit;
	public bool? getTimelineIterationsOnly;
	public bool? ignoreScriptBasedAttributeAdvisors;
	/**
	 * An array of attribute identifiers that identify which work
	 * item attributes are being changed in the related 'values' array.
	 * Note that the types are passed in by convention, for example,
	 * an attribute option handle is 'id' + '-item-id'.  The variance
	 * in convention exists because in re-editing or re-instantiating a 
	 * work item from the server we cache all the values for all non-archived
	 * enumerations in work item objects that can be re-instantiated without 
	 * having to do per attribute per state queries that would otherwise hit
	 * the database for the same metadata queries over and over again.
	 */
	public string[] changedAttributeIdentifiers;
	/**
	 * An array of attribute values that align positionally with the parameter
	 * above.  The type of value that is being passed in is dependent on the
	 * type of attribute being changed. For example, if its a option handle type
	 * then we need the item ID of the option handle being passed in. Conversely,
	 * if its a contributor attribute then we need to hand back the item ID
	 * of the contributor being changed. If we're passing in an updateApproval
	 * parameter then the attribute ID must have the approval item ID appended at the
	 * end using this convention: 'approvals-propperty-item-id'.
	 * 
	 * There is also an array of special identifiers:
	 * 1) modifiedBy, 
	 * 2) summary
	 * 3) state
	 * 4) subscribedBy
	 * 5) addedSubscribers
	 * 6) wfaction
	 * 7) removedAttachments
	 * 8) duration
	 * 9) dueDate
	 * 10) contentText
	 * 11) 'timeRemaining'
	 * For these five strings, they are not be appended to a string based attribute
	 * name as there is only one value for each, however when represented in a String array
	 * they are no different, and so they are put into that array using the convention:
	 */
	public string[] changedAttributeValues;
}
}
