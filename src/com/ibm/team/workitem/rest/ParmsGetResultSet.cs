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

public class ParmsGetResultSet : IParameterWrapper {
	// starting index position.
	public int startIndex;
	// maximum number of results per page
	public int maxResults;
	// a string that is used if subsequent calls to the server are needed
	public string token;
	/**
	 * This is an optional parameter that is used to allow callers to send
	 * in a JSON string that describes a query that would normally
	 * fetch the results based on the item id of a query, instead a api
	 * caller can create this JSON object or use the JSON otherwise retrieved
	 * from the server, modify it, and then use it to directly generate
	 * a result set without having to store and query the server first to
	 * get a Document. The application can then consume the results and
	 * allow the user to change the layout, reorder them, or otherwise on
	 * the fly edit the query and subsequently re-execute it.
	 * 
	 * This parameter is optional. If it is not used then the
	 * query itself must be stored first and then executed later.
	 */
	public string jsonQuery;
	/// <summary>
	/// These identify the query by item id or id, or give its expression as JSON.
	/// </summary>
	public string itemId;
	public string id;
	public string jsonExpression;
	public string jsonParameterValues;
	/**
	 * This is an optional parameter that is used to pass in an
	 * array of attribute identifiers that should be used to calculate
	 * specific values for those attributes if its necessary based on 
	 * the individual attribute values such as the case of unique lists.
	 * The wrapped attributes must already be defined on the related query
	 * for this code to work properly in the service layer. 
	 * The results will be saved in the gimme object of the returned 
	 * result set in the same order as the array passed in.
	 */
	public string[] columnIdentifiers;
	/**
	 * If true then the itemIDs for each result is included as the last column.
	 * This results in a column count 1 extra than those passed into the method.
	 * 
	 * The value of the item ids does not change from invocation to
	 * invocation and is an ordered list, but is uniquified. So the
	 * full paged result set might not provide the exhaustive list
	 * of all items.
	 */
	public bool? includeItemIdColumn;
	/**
	 * This is an optional parameter that is used to pass in an
	 * array of attribute identifiers that should be used to sort
	 * the results.
	 */
	public string[] sortColumns;
	/**
	 * This is an optional parameter that is used to pass in an
	 * array of sort directions that correlate to the sortAttributes 
	 * parameter. If the caller does not provide a value for this
	 * parameter then we simply order them all in whatever order the
	 * query was initially defined with, else we just error out.
	 */
	public string[] sortDirections;
	/**
	 * This is an optional parameter that is used to pass in an
	 * attribute identifiers that should be used to filter results.
	 */
	public string filterAttribute;
	/**
	 * This is an optional value that is used to filter the results.
	 */
	public string filterValue;
	/**
	 * If true, the filterValue must match exactly; if false, the
	 * string may match a substring.
	 */
	public bool? filterByExactMatch;
	/// <summary>
	/// Scopes the result set to this project area.
	/// </summary>
	public string projectAreaItemId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
