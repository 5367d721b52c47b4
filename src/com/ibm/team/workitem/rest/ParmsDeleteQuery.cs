namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsDeleteQuery : IParameterWrapper {
	// The "Stable" (uuid) id of a query
	public string uuid;
}
}
