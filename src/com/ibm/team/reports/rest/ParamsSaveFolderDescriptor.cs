/*
 * Holds the input for postSaveFolderDescriptor: folder UUID, name, description, parent, process
 * area, and the shared and makeRoot flags.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSaveFolderDescriptor : IParameterWrapper {
		public String folderUUID;
		public String name;
		public String description;
		public String parentUUID;
		public bool shared;
		public String processAreaUUID;
		public bool makeRoot;
	}
}
