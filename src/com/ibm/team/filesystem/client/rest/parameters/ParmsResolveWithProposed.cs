/*
 * Resembles ParmsResolveAsMerged but uses ParmsConflictsToResolveWithProposed entries and has no
 * pending changes handler, unmerged changes handler or preoperation refresh.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveWithProposed")]
    public class ParmsResolveWithProposed : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public ParmsConflictsToResolveWithProposed[] conflictsToResolve = null;
		public ParmsOutOfSyncInstructions outOfSyncInstructions = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler = null;
		/// <summary>
		/// A plain string, unlike the object-typed handlers above it.
		/// </summary>
		public string missingRequiredChangesDilemmaHandler = null;
    }
}
