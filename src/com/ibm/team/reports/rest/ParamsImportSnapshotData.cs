/*
 * Gives postImportSnapshotData a filePath and a recordCount, with no snapshot name.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsImportSnapshotData : IParameterWrapper {
		public String filePath;
		public long recordCount;
	}
}
