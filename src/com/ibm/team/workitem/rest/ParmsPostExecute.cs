namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This parameter wrapper is used to bypass the standard storedQuery
 * metadata query execution and inherited metadata queries. This is
 * used in normal circumstances when creating a document from a query
 * and when reordering a documents items or editing it in the future.
 */
public class ParmsPostExecute : IParameterWrapper {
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
	/**
	 * This is an optional parameter that is used to pass in an
	 * array of attribute identifiers that should be used to filter
	 * the results.
	 */
	public string[] orderAttributes;
	/**
	 * This is an optional parameter that is used to pass in an
	 * array of order directions that correlate to the orderAttributes 
	 * parameter. If the caller does not provide a value for this
	 * parameter then we simply order them all in whatever order the
	 * query was initially defined with, else we just error out.
	 */
	public bool?[] orderDirections;
	/// <summary>
	/// Scopes the execution to this project area.
	/// </summary>
	public string projectAreaItemId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
