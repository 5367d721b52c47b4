/*
 * Names a workspace and a sandbox path, lists ParmsLocalConflictToResolve entries, and adds an
 * optional sandbox update handler and an external tool setting.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts")]
    public class ParmsResolveLocalConflicts : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string sandboxPath = null;
		public ParmsLocalConflictToResolve[] localConflictsToResolve = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsExternalTool externalTool = null;
    }
}
