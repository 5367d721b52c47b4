/*
 * Shared by getRenderedReportFromBundle and postRenderReportFromBundle. Bundle and path strings
 * take the place of the UUIDs, and there is no getCached flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetRenderedReportFromBundle : IParameterWrapper {
		public String bundle;
		public String path;
		public String[] parameterName;
		public String[] parameterValue;
		public bool showArchived;
		public String urlPrefix;
		public String serverURL;
	}
}
