/*
 * Holds string instructions for inaccessible items and sibling shares, a nullable flag for local
 * changes, and external tool settings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateDilemmaHandler")]
	public class ParmsUpdateDilemmaHandler : IValidatingParameterWrapper
	{
		public string inaccessibleForUpdateInstruction;
		public string siblingSharesToAddInstruction;
		public bool? preserveLocalChanges;
		public ParmsExternalTool externalTool;
	}
}
