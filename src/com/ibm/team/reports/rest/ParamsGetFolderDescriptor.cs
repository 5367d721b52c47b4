/*
 * Carries the folderUUID of the single descriptor getFolderDescriptor returns.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetFolderDescriptor : IParameterWrapper {
		public String folderUUID;
	}
}
