/*
 * Bundles an array of ParmsUndoLocalChangesRequest entries with shared out-of-sync instructions
 * and dilemma handlers; unlike the request type it holds, it implements the validating wrapper
 * interface.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoLocalChanges")]
	public class ParmsUndoLocalChanges : IValidatingParameterWrapper
	{
		public ParmsUndoLocalChangesRequest[] undoRequests;
		public ParmsOutOfSyncInstructions outOfSyncInstructions;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
		public ParmsUpdateDilemmaHandler updateDilemmaHandler;
		/// <summary>
		/// Null leaves this flag unset rather than false.
		/// </summary>
		public bool? autoReleaseLocks;
	}
}
