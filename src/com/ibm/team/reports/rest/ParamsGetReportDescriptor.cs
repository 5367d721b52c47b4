/*
 * Carries project area, report and query UUIDs for getReportDescriptor, which returns one
 * descriptor.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetReportDescriptor : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
		public String queryUUID;
	}
}
