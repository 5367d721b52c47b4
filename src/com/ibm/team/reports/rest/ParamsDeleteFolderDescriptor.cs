/*
 * Carries the folderUUID of the one folder postDeleteFolderDescriptor acts on.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsDeleteFolderDescriptor : IParameterWrapper {
		public String folderUUID;
	}
}
