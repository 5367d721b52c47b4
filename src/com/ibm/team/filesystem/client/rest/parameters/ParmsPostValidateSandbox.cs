/*
 * Points at a sandbox and a log file by path; getDump is nullable, so null differs from an
 * explicit false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPostValidateSandbox")]
    public class ParmsPostValidateSandbox : IValidatingParameterWrapper
    {
		public string sandboxPath = null;
		public string logFilePath = null;
		public bool? getDump = null;
    }
}
