/*
 * Mirrors ParmsEncodingDilemmaHandler for line delimiters: one general instruction plus per-file
 * ParmsLineDelimiterErrorInstructions entries, both null by default.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterDilemmaHandler")]
	public class ParmsLineDelimiterDilemmaHandler : IValidatingParameterWrapper
	{
		public string generalLineDelimiterErrorInstruction = null;
		public ParmsLineDelimiterErrorInstructions[] lineDelimiterErrorInstructions = null;
	}
}
