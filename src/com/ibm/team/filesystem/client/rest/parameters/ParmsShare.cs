/*
 * Batches ParmsShareRequest entries with two nullable flags, a multiple-sandbox instruction
 * string, and sandbox update and commit handlers.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsShare")]
    public class ParmsShare : IValidatingParameterWrapper
    {
		public ParmsShareRequest[] shareRequests = null;
		/// <summary>
		/// Nullable, so null differs from an explicit false; checkInNewShareChildren below works
		/// the same way.
		/// </summary>
		public bool? overwrite = null;
		public bool? checkInNewShareChildren = null;
		public string multipleSandboxInstruction = null;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler = null;
		public ParmsCommitDilemmaHandler commitDilemmaHandler = null;
    }
}
