/*
 * Wraps the int flags that postUpdateSomeSnapshots receives.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsUpdateSomeSnapshots : IParameterWrapper {
		public int flags;
	}
}
