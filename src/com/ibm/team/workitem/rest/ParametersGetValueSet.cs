/*
 * Carries the inputs for a value-set request: attribute, item, type, category, interval and
 * project area IDs, arrays of attribute identifiers and values, and a filter string.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParametersGetValueSet : IParameterWrapper {
	public string attributeId;
	public string itemId;
	public string typeId;
	public string id;
	public string projectAreaItemId;
	public string categoryItemId;
	public string intervalItemId;
	public string[] attributeIdentifiers;
	public string[] attributeValues;
	public string filter;
}
}
