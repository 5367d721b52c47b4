/*
 * Names a parameter group by groupName within a project area, report and query, with a
 * showArchived flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetParameterGroupValues : IParameterWrapper {
		public String projectAreaUUID;
		public String reportUUID;
		public String queryUUID;
		public String groupName;
		public bool showArchived;
	}
}
