/*
 * Names one snapshot for postUpdateSnapshotData, with delta and overrideDisabled flags.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsUpdateSnapshot : IParameterWrapper {
		public String snapshotName;
		public bool delta;
		public bool overrideDisabled;
	}
}
