/*
 * General storage merger instruction and content type, plus per-item
 * ParmsStorageMergerInstructions entries; all three start null and it implements plain
 * IParameterWrapper.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMissingStorageMergerDilemmaHandler")]
	public class ParmsMissingStorageMergerDilemmaHandler: IParameterWrapper
	{
		public string generalStorageMergerInstruction = null;
		public string generalContentType = null;
		public ParmsStorageMergerInstructions[] storageMergerInstructions = null;
	}
}
