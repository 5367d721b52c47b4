/*
 * Shared by getRenderedQuery and postRenderQuery: project area and query UUIDs, parameterName and
 * parameterValue arrays, showArchived and getCached flags, and urlPrefix and serverURL strings.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetRenderedQuery : IParameterWrapper {
		public String projectAreaUUID;
		public String queryUUID;
		public String[] parameterName;
		public String[] parameterValue;
		public bool showArchived;
		public bool getCached;
		public String urlPrefix;
		public String serverURL;
	}
}
