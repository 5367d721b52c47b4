namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to pass in a item id of a
 * stored query object. This is used to fetch the presentation
 * object associated with a stored query.
 */
public class ParmsGetEditorPresentation : IParameterWrapper {
	/// <summary>
	/// target is passed through as given.
	/// </summary>
	public string projectAreaItemId;
	public string typeId;
	public string itemId;
	public string target;
}
}
