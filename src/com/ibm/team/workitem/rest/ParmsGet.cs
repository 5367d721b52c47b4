namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to pass in a the parameters passed
 * to a get method. The method being invoked defines the semantics of 
 * the parameters. There is no convention for using the parameters at
 * this time and is based entirely on the convention used in the 
 * method itself.
 */
public class ParmsGet : IParameterWrapper {
	/// <summary>
	/// The method being called decides what this single field means.
	/// </summary>
	public string projectAreaItemId;
}
}
