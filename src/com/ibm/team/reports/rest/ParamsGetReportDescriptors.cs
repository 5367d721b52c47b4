/*
 * Filters getReportDescriptors by owner and project area, with int flags, a parameters array, name
 * sorting and a filter.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetReportDescriptors : IParameterWrapper {
		public String ownerUUID;
		public String projectAreaUUID;
		public int flags;
		public String[] parameters;
		public bool sortByName;
		public String filter;
	}
}
