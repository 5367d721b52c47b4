/*
 * Holds one thread limit as a plain int, which reads zero when never set.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsContentTransfer")]
public class ParmsContentTransfer : IValidatingParameterWrapper 
{
	public int maxThreads;

}
}
