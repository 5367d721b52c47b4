/*
 * Wraps a single int flags field as an IParameterWrapper argument.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetSnapshotDescriptors : IParameterWrapper {
		public int flags;
	}
}
