namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * Get all the values for the '<var:sring>' variables in an RTF doc.
 * 
 */
public class ParmsGetStringVariables : IParameterWrapper {
	/// <summary>
	/// Collects the string variable values for these work items.
	/// </summary>
	public string[] workItemIds;
}
}
