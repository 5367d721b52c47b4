namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/// <summary>
/// Lists link types for a project area.
/// </summary>
public class ParmsGetLinkTypes : IParameterWrapper {
	public string projectAreaItemId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
