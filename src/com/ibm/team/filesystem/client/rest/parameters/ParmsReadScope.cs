/*
 * Holds scope and defer_to strings; ParmsPostWorkspace, ParmsPutWorkspace and ParmsPutComponent
 * embed it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsReadScope")]
    public class ParmsReadScope : IValidatingParameterWrapper
    {
		public string scope = null;
		public string defer_to = null;
    }
}
