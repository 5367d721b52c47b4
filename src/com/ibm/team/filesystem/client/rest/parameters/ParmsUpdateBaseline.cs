/*
 * Refers to a baseline and carries name, comment and tags strings; tags is a single string, not an
 * array.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaseline")]
	public class ParmsUpdateBaseline : IValidatingParameterWrapper
	{
		public ParmsBaseline baseline;
		public string name;
		public string comment;
		public string tags;
	}
}
