namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;

/**
 * This Parameter Wrapper is used to pass back a DTO of the work item state from the server
 * to the client and is also used to save the items changed states back to the server.
 * This DTO operates in the place and time stead of the ServerUserLinkDTO that is
 * deprecated.
 */

public class ParmsPostWorkItem2 : IParameterWrapper {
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
	/// When both id and itemId are null, a new work item is created.
	/// </summary>
	public string id;
	public string projectAreaItemId;
	/// <summary>
	/// move and copyAttachments are nullable, so leaving them unset is distinct from false.
	/// </summary>
	public bool? move;
	public bool? copyAttachments;
	public string action;
	/// <summary>
	/// attributeIdentifiers and attributeValues are aligned by index.
	/// </summary>
	public string[] attributeIdentifiers;
	public string[] attributeValues;
	public string[] updateLinks;
	public string[] updateApprovals;
    /**
     * This array is used to hold values that are named by the passed-in strings.
     * The values are usually booleans, represented as "true" or "false" strings.
     * 
     * Keep in mind that these named pieces of data are specific to particular actions.  The information has no use for other actions.
     * 
     * Null and unknown values always get ignored.
     */  
	public string[] additionalSaveParameters;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
    /**
     * Should the rich text attributes be sanitized?
     */
	public bool? sanitizeHTML;
	/// <summary>
	/// This is a plain bool, so it is false when the client omits it.
	/// </summary>
	public bool doNotAutoAdd;
}
}
