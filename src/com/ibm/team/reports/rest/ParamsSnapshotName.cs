/*
 * Names one snapshot, and both postPingRemoteSnapshot and postCreateSnapshotSchema take it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSnapshotName : IParameterWrapper {
		public String snapshotName;
	}
}
