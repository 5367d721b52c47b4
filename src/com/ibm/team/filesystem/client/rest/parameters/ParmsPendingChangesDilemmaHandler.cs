/*
 * Bundles two instruction strings with optional check-in options and a nested commit handler;
 * ParmsSuspendChangeSets and ParmsResumeChangeSets both embed it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPendingChangesDilemmaHandler")]
    public class ParmsPendingChangesDilemmaHandler : IParameterWrapper
    {
		public string pendingChangesInstruction = null;
		public string pendingChangesInSubcomponentsInstruction = null;
		public ParmsCheckInOptions checkInOptions = null;
		public ParmsCommitDilemmaHandler commitDilemmaHandler = null;
    }
}
