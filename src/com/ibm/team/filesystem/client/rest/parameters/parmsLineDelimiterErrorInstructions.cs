/*
 * Per-file entry found by sandboxPath and filePath, with one nullable forceConsistentDelimiters
 * flag; it implements IParameterWrapper, not the validating interface.
 */
using System;
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterErrorInstructions")]
	public class ParmsLineDelimiterErrorInstructions : IParameterWrapper
	{
		public string sandboxPath = null;
		public string filePath = null;
		public System.Nullable<bool> forceConsistentDelimiters = null;
	}
}
