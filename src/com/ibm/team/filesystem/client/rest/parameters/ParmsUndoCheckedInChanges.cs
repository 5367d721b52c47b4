/*
 * Groups a target workspace and an array of ParmsUndoChanges entries with the out-of-sync
 * instructions and dilemma handlers that go with the request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoCheckedInChanges")]
	public class ParmsUndoCheckedInChanges : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace;
		public ParmsUndoChanges[] changesToUndo;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		/// <summary>
		/// This flag is nullable, so null means it was not set, which is distinct from false.
		/// </summary>
		public bool? autoReleaseLocks;
	}
}
