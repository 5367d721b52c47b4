/*
 * Picks one file by sandbox path and file path, then gives nullable choices to ignore encoding or
 * skip the file, plus an encoding string.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingErrorInstructions")]
public class ParmsEncodingErrorInstructions : IValidatingParameterWrapper 
{
	public String sandboxPath;
	public String filePath;
	public Boolean? ignoreEncoding;
	public string encoding;
	public Boolean? skipFile;

}
}
