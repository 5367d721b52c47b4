/*
 * Names the project area and the reportUUID that postResetReportDescriptor acts on.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsResetReportDescriptor : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
	}
}
