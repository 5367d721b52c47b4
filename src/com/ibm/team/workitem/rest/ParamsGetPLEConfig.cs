/*
 * Carries an item handle, a link type ID and a project area item ID.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParamsGetPLEConfig : IParameterWrapper {
	public string itemHandle;
	public string linkTypeId;
	public string projectAreaItemId;
}
}
