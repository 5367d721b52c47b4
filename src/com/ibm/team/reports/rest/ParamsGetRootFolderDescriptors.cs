/*
 * Scopes getRootFolderDescriptors by owner, project area and int flags, none of which the system
 * variant takes.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetRootFolderDescriptors : IParameterWrapper {
		public String ownerUUID;
		public String projectAreaUUID;
		public int flags;
	}
}
