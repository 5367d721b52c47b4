namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



using com.ibm.team.workitem.common.model;

/// <summary>
/// Scoped to a single project area.
/// </summary>
public class ParmsGetRequiredAttributeDescriptors : IParameterWrapper {
	public string projectAreaItemId;
}
}
