/*
 * Carries the reportId for getContainingProjectAreaItemIds, which returns a String array.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetProjectAreaItemIds : IParameterWrapper {
		public String reportId;
	}
}
