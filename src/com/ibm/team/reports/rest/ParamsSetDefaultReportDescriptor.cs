/*
 * Pairs the project area with the reportUUID for postSetDefaultReportDescriptor.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSetDefaultReportDescriptor : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
	}
}
