/*
 * Combines one general encoding instruction, a nullable default-handling flag and per-file
 * ParmsEncodingErrorInstructions entries; all three fields start null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingDilemmaHandler")]
	public class ParmsEncodingDilemmaHandler : IValidatingParameterWrapper
	{		
		public string generalEncodingErrorInstruction = null;
		public System.Nullable<bool> performDefaultHandling = null;
		public ParmsEncodingErrorInstructions[] encodingErrorInstructions = null;	
	}
}
