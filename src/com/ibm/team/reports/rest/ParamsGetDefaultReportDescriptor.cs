/*
 * Scopes getDefaultReportDescriptor by projectAreaUUID alone, with no contributor field.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetDefaultReportDescriptor : IParameterWrapper {
		public String projectAreaUUID;
	}
}
