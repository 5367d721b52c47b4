/*
 * Sets a general line-delimiter instruction plus an array of per-file instructions;
 * ParmsCommitDilemmaHandler holds one beside its encoding handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterDilemmaHandler")]
public class ParmsLineDelimiterDilemmaHandler : IValidatingParameterWrapper 
{
	public string generalLineDelimiterErrorInstruction;
	public ParmsLineDelimiterErrorInstructions[] lineDelimiterErrorInstructions;

}
}
