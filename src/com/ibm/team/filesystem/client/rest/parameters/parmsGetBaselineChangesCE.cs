/*
 * Names a baseline by item ID within the input given by inputId; incoming is nullable, so it may
 * be left unset.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselineChangesCE")]
	public class ParmsGetBaselineChangesCE : IValidatingParameterWrapper
	{
		public string inputId;
		public System.Nullable<bool> incoming = null;
		public string baselineItemId;
	}
}
