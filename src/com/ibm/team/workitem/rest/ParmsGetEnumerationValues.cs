namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetEnumerationValues : IParameterWrapper {
	/// <summary>
	/// Returns the literals of one enumeration in a project area.
	/// </summary>
	public string enumerationId;
	public string projectAreaItemId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
	public bool? includeArchived;
}
}
