/*
 * Pairs a folderUUID with the new name for postRenameFolderDescriptor.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsRenameFolderDescriptor : IParameterWrapper {
		public String folderUUID;
		public String name;
	}
}
