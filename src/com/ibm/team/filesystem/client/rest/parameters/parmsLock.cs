/*
 * One lock request: a versionable in a workspace component, a lockComponentHierarchy flag
 * defaulting to false and a separate source workspace.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLock")]
	public class ParmsLock: IParameterWrapper
	{
		public ParmsWorkspace workspace=null;
		public string componentItemId= null;
		public bool lockComponentHierarchy = false;
		public ParmsVersionable versionable = null;
		public ParmsWorkspace sourceWorkspace = null;
	}
}
