/*
 * Wraps a single int size field as an IParameterWrapper argument.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsEtlJobHistorySize : IParameterWrapper {
		public int size;
	}
}
