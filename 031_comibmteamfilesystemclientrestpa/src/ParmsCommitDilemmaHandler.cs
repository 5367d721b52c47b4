/*
 * Bundles a line-delimiter handler, an encoding handler and a string instruction for deleted
 * predecessor content; any of them left unset stays null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCommitDilemmaHandler")]
public class ParmsCommitDilemmaHandler : IValidatingParameterWrapper 
{
	public ParmsLineDelimiterDilemmaHandler lineDelimiterDilemmaHandler;
	public ParmsEncodingDilemmaHandler encodingDilemmaHandler;
	public String predecessorContentDeletedInstruction;

}
}
