/*
 * Carries the url string that getRepoRootIdForTarget takes, returning a root id as a String.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetRepoRootIdForTarget : IParameterWrapper {
		public String url;
	}
}
