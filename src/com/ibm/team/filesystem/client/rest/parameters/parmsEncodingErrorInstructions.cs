/*
 * Gives instructions for one file, found by sandboxPath and filePath: two nullable flags and an
 * encoding name, all null until set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingErrorInstructions")]
	public class ParmsEncodingErrorInstructions : IValidatingParameterWrapper
	{
		public string sandboxPath = null;
		public string filePath = null;
		public System.Nullable<bool> ignoreEncoding = null;
		public string encoding = null;
		public System.Nullable<bool> skipFile = null;
	}
}
