/*
 * Carries a project area, a filter, an icons-only flag and an attribute type.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;




public class ParmsGetAttributes : IParameterWrapper {
	public string projectAreaItemId;
	public string filter;
	public bool? iconsOnly;
	public string attributeType;
}
}
