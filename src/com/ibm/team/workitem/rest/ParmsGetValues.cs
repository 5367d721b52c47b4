namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




public class ParmsGetValues : IParameterWrapper {
	/**
	 * the attribute name to be retrieved, ignored if more than one identifier is provided
	 */
	public string attributeName;
	/**
	 * if specified, retrieve the values, categories, targets, etc from the server for this work item.
	 * if the parameter is not specified, the values returned are templated as if for a new work item
	 */
	public string itemId;
	/// <summary>
	/// attributeName is ignored when attributeIdentifiers has more than one entry.
	/// </summary>
	public string typeId;
	public string projectAreaItemId;
	public string status;
	public string actionId;
	public string categoryItemId;
	public string intervalItemId;
	/// <summary>
	/// The two arrays are aligned by index.
	/// </summary>
	public string[] attributeIdentifiers;
	public string[] attributeValues;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
	public bool? includeArchived;
}
}
