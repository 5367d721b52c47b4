/*
 * Picks one file by sandbox path and file path and carries a nullable forceConsistentDelimiters
 * choice that stays null unless it is set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterErrorInstructions")]
public class ParmsLineDelimiterErrorInstructions : IParameterWrapper 
{
	public String sandboxPath;
	public String filePath;
	public Boolean? forceConsistentDelimiters;
}
}
