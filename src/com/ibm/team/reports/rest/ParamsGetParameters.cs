/*
 * Identifies a report and a query within a project area by three UUID strings.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetParameters : IParameterWrapper {
		public String projectAreaUUID;
		public String queryUUID;
		public String reportUUID;
	}
}
