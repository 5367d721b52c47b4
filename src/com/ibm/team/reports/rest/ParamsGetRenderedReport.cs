/*
 * Shared by getRenderedReport and postRenderReport. It has the same fields as the rendered query
 * wrapper plus a reportUUID, so one call names both a report and a query.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetRenderedReport : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
		public String queryUUID;
		public String[] parameterName;
		public String[] parameterValue;
		public bool showArchived;
		public bool getCached;
		public String urlPrefix;
		public String serverURL;
	}
}
