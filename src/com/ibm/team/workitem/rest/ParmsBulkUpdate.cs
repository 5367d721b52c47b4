namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/// <summary>
/// attributeIdentifiers and attributeValues are aligned by index and applied to every entry in
/// itemIds.
/// </summary>
public class ParmsBulkUpdate : IParameterWrapper {
	public string[] itemIds;
	public string[] attributeIdentifiers;
	public string[] attributeValues;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
