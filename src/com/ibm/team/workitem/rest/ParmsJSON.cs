namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/**
 * This Parameter Wrapper is used to pass in a JSON string that is used to determine
 * the parameters of the operation.
 */
public class ParmsJSON : IParameterWrapper {
	/// <summary>
	/// Scopes the operation whose real parameters are decoded from jsonString.
	/// </summary>
	public string projectAreaItemId;
	/**
	 * The string describing the parameters to be decoded by
	 * JSON.
	 */
	public string jsonString;
}
}
