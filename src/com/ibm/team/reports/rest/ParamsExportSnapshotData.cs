/*
 * Adds a snapshotName to the filePath and recordCount pair, for postExportSnapshotData.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsExportSnapshotData : IParameterWrapper {
		public String snapshotName;
		public String filePath;
		public long recordCount;
	}
}
