/*
 * Gives postSaveQueryParameters a query UUID and a report UUID plus parameterName and
 * parameterValue arrays.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSaveQueryParameters : IParameterWrapper {
		public String queryUUID;
		public String reportUUID;
		public String[] parameterName;
		public String[] parameterValue;
	}
}
