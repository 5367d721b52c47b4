/*
 * Pairs a deletion and an addition, both given as strings, within one sandbox path.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCombineDeleteAdd")]
public class ParmsCombineDeleteAdd : IValidatingParameterWrapper 
{
	public string sandboxPath;
	public string deletion;
	public string addition;

}
}
