namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to pass in and retrieve all
 * work item templates available in a project area.
 */
public class ParmsGetWorkItemTemplates : IParameterWrapper {
	/// <summary>
	/// Lists every work item template in this project area.
	/// </summary>
	public string projectAreaItemId;
}
}
