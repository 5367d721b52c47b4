/*
 * Only inputId and a nullable incoming flag; ParmsGetChangedComponentCE and
 * ParmsGetBaselineChangesCE add one item ID to this pair.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetComponentsCE")]
	public class ParmsGetComponentsCE : IValidatingParameterWrapper
	{
		public string inputId;
		public System.Nullable<bool> incoming = null;
	}
}
