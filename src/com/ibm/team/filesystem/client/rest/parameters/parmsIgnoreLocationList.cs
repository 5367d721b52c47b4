/*
 * Lists paths under one sandbox root, plus a recurseIntoSubdirectories flag that stays false
 * unless the caller sets it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreLocationList")]
	public class ParmsIgnoreLocationList : IValidatingParameterWrapper
	{
		public string sandboxRoot = null;
		public string[] paths = null;
		public bool recurseIntoSubdirectories = false;
	}
}
