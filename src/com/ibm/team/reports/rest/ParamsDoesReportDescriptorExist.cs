/*
 * Pairs a projectAreaUUID with a reportId for getDoesReportDescriptorExist.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsDoesReportDescriptorExist : IParameterWrapper {
		public String projectAreaUUID;
		public String reportId;
	}
}
