/*
 * Holds one direction string for each kind of workspace update dilemma, from stale data and
 * component flow to active change sets, gaps, n-way conflicts and component hierarchies. Every
 * field is a string that can be null. The class has no logic and, unlike
 * ParmsUpdateDilemmaHandler, uses the plain wrapper interface rather than the validating one.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceUpdateDilemmaHandler")]
	public class ParmsWorkspaceUpdateDilemmaHandler : IParameterWrapper
	{
		public string staleDataDirection;
		public string disconnectedComponentsDirection;
		public string componentFlowDirection;
		public string componentReplacementCandidatesDirection;
		public string activeChangeSetsDirection;
		public string activeChangeSetsComponentDirection;
		public string activeChangeSetsOverlapDirection;
		public string portInProgressDirection;
		public string gapDirection;
		public string nWayConflictDirection;
		public string noBackupBaselineDirection;
		public string multipleParticipantsDirection;
		public string componentInMultipleHierarchiesDirection;
		public string inaccessibleComponentsNotInSeedDirection;
	}
}
