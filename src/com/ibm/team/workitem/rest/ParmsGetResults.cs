namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/*
 * This is a super set of parameters that are used generally
 * when calling the invokeServiceMethod method with these
 * parameters.  This will shrink over time as apis do this
 * more explicitly. But all parameters are defined here so that
 * we can keep the codegen consistent as well as intellisense
 * advisor handy.
 */

public class ParmsGetResults : IParameterWrapper {
	/// <summary>
	/// The values accepted by the status field below.
	/// </summary>
	public const string STATUS_OPEN = "open";
	public const string STATUS_PROGRESS = "progress";
	public const string STATUS_INCOMPLETE = "incomplete";
	public const string STATUS_CLOSED = "closed";
	// starting index position.
	public int startIndex;
	// maximum number of results per page
	public int maxResults;
	public string queryItemId;
	public string projectAreaItemId;
	public string categoryItemId;
	public string ownerItemId;
	public string owner;
	public string status;
	/// <summary>
	/// An array of nullable ints, so single entries may be null.
	/// </summary>
	public int?[] id;
	public string fullText;
	public string orderBy;
	public string orderDirection;
	/// <summary>
	/// Restricts the results to the project named by projectAreaItemId.
	/// </summary>
	public bool? scopeToProject;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
	/**
	 * The URI of the configuration context on which the work item query is being performed ('null' is the default configuration) 
	 */
	public string configurationURI;
	/// <summary>
	/// Sent as one string, not as an array.
	/// </summary>
	public string oslcLinkTypes;
}
}
