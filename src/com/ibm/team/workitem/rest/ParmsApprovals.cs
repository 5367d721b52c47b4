namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/// <summary>
/// absoluteURIs switches the returned item URIs to absolute form.
/// </summary>
public class ParmsApprovals : IParameterWrapper {
	public string projectAreaItemId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
