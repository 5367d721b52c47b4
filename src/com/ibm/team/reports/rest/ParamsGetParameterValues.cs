/*
 * Identifies one parameter by project area, report and query, with a showArchived flag, a filter
 * string, and existingParameterNames and existingParameterValues arrays.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetParameterValues : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
		public String queryUUID;
		public String parameter;
		public bool showArchived;
		public String filter;
		public String[] existingParameterNames;
		public String[] existingParameterValues;
	}
}
