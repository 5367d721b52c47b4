namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




public class ParmsGetWorkItem : IParameterWrapper {
	/// <summary>
	/// Works like ParmsGetAllValues, where newWorkItem selects creation of a new item.
	/// </summary>
	public string itemId;
	public string id;
	public string newWorkItem;
	public string projectAreaItemId;
	public string typeId;
	/**
	 * Should Item URIs be transformed to absolute URIs?
	 */
	public bool? absoluteURIs;
}
}
