/*
 * Adds a reportIds array to the process area and source project area pair, for
 * postSaveMissingReportDescriptors.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSaveMissingReportDescriptors : IParameterWrapper {
		public String[] reportIds;
		public String processAreaUUID;
		public String sourceProjectAreaUUID;
	}
}
