namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetHistogram : IParameterWrapper {
	/**
	 * The item id of the stored query
	 */
	public string queryItemId;
	/**
	 * The attribute identifier we are retrieving the histogram for
	 */
	public string attributeId;
	/// <summary>
	/// Computes a histogram of one attribute over a stored query's results. jsonParameterValues
	/// carries the values for the query's parameters.
	/// </summary>
	public bool? includeCount;
	public string projectAreaItemId;
	public string jsonParameterValues;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
