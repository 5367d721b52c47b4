namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




/// <summary>
/// Only one identifying field needs to be set, whether itemId, id or draftId.
/// </summary>
public class ParmsGetWorkItem2 : IParameterWrapper {
	/**
	 * if set, get the most recently resolved state of the work item.
	 */
	public string itemId;
	public string id;
	public string projectAreaItemId;
	// if set, return a DTO representing the state of this draft.
	public string draftId;
	public string categoryItemId;
	public string typeId;
	/// <summary>
	/// Each include flag is nullable. Leaving one unset lets the server use its own default.
	/// </summary>
	public string[] attributes;
	public bool? includeAttributes;
	public bool? includeLinks;
	public bool? includeApprovals;
	public bool? includeHistory;
	public bool? includeLinkHistory;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
