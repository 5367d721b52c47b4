/*
 * Carries the queryUUID for postDeleteQueryDescriptor plus its onlyIfInTempStorage flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsDeleteQueryDescriptor : IParameterWrapper {
		public String queryUUID;
		public bool onlyIfInTempStorage;
	}
}
