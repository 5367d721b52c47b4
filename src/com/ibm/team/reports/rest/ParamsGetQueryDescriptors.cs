/*
 * Filters getQueryDescriptors by owner, project area and folder, with int flags, name sorting and
 * a filter string.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetQueryDescriptors : IParameterWrapper {
		public String ownerUUID;
		public String projectAreaUUID;
		public String folderUUID;
		public int flags;
		public bool sortByName;
		public String filter;
	}
}
