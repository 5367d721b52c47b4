/*
 * Pairs a file path with a content type string, both null by default.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsStorageMergerInstructions")]
    public class ParmsStorageMergerInstructions : IParameterWrapper
    {
		public string filePath = null;
		public string contentType = null;
    }
}
