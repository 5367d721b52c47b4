/*
 * Sends a magic file location and its entries; each ParmsMagicEntry maps a pattern, matched with
 * or without case, to a MIME type, delimiter and encoding.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMagicList")]
	public class ParmsMagicList : IValidatingParameterWrapper
	{
		public string magicFileLocation = null;
		public ParmsMagicEntry[] entries = null;

		public class ParmsMagicEntry : IParameterWrapper
		{
			public string pattern = null;
			public bool ignoreCase = false;
			public string mimeType = null;
			public string delim = null;
			public string encoding = null;
		}
	}
}
