/*
 * Sets a general encoding-error instruction, a nullable default-handling flag and an array of
 * per-file instructions; ParmsCommitDilemmaHandler holds one of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingDilemmaHandler")]
public class ParmsEncodingDilemmaHandler : IValidatingParameterWrapper 
{
	public string generalEncodingErrorInstruction;
	public Boolean? performDefaultHandling;
	public ParmsEncodingErrorInstructions[] encodingErrorInstructions;

}
}
