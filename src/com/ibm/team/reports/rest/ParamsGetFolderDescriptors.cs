/*
 * Filters getFolderDescriptors by owner, project area and parent, with int flags, name sorting and
 * a currentUser switch.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetFolderDescriptors : IParameterWrapper {
		public String ownerUUID;
		public String projectAreaUUID;
		public String parentUUID;
		public int flags;
		public bool sortByName;
		public bool currentUser;
	}
}
