/*
 * Holds the input for postSaveQueryDescriptor: query UUID, name, description, the project area,
 * report and folder UUIDs, parameterName and parameterValue arrays, and four flags including
 * keepInTempStorage and makeRoot.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSaveQueryDescriptor : IParameterWrapper {
		public String queryUUID;
		public String name;
		public String description;
		public String projectAreaUUID;
		public String reportUUID;
		public String folderUUID;
		public String[] parameterName;
		public String[] parameterValue;
		public bool sharedIfNullFolder;
		public bool keepInTempStorage;
		public bool ignoreParameters;
		public bool makeRoot;
	}
}
