/*
 * Carries the reportUUID of the one report postDeleteReportDescriptor acts on.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsDeleteReportDescriptor : IParameterWrapper {
		public String reportUUID;
	}
}
