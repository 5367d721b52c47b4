/*
 * Batches ParmsLoadFileRequest entries for one repository, with a ParmsContext as pathResolver and
 * two handlers, one for local changes and one for sandbox updates.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFiles")]
	public class ParmsLoadFiles : IValidatingParameterWrapper
	{
		public string repositoryUrl = null;
		public ParmsLoadFileRequest[] toLoad = null;
		public ParmsContext pathResolver = null;		
		public ParmsLocalChangeDilemmaHandler localChangeDilemmaHandler = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
	}
}
