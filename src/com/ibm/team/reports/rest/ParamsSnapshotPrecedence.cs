/*
 * Carries the precedence string passed to postUpdateSnapshotsDataByPrecedence.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSnapshotPrecedence : IParameterWrapper {
		public String precedence;
	}
}
