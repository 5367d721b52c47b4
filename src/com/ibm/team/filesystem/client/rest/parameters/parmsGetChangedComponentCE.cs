/*
 * Same shape as ParmsGetBaselineChangesCE, but the item named within the inputId input is a
 * component rather than a baseline.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangedComponentCE")]
	public class ParmsGetChangedComponentCE : IValidatingParameterWrapper
	{
		public string inputId;
		public System.Nullable<bool> incoming = null;
		public string componentItemId;
	}
}
