namespace com.ibm.team.workitem.rest {

using System;

using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to instantiate a given work item template
 * with attribute objects ready to be saved. No work item attributes are saved.
 * The work item meta objects along with the changed attributes
 * are passed back in a ParmsGetAllValues object.
 */
public class ParmsInstantiateWorkItemTemplate : IParameterWrapper {
	/// <summary>
	/// Instantiating a template saves nothing. The result comes back through a ParmsGetAllValues
	/// object.
	/// </summary>
	public string projectAreaItemId;
	/**
	 * The item ID of the template to instantiate.
	 */
	public string templateId;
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
	public string[] attributeIds;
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
	public string[] values;
}
}
