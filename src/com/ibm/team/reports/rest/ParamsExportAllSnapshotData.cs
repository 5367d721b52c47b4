/*
 * Gives postExportAllSnapshotData a filePath and a long recordCount, naming no snapshot.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsExportAllSnapshotData : IParameterWrapper {
		public String filePath;
		public long recordCount;
	}
}
