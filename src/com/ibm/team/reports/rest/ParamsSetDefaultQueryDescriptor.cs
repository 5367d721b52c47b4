/*
 * Carries only the queryUUID for postSetDefaultQueryDescriptor, with no project area.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsSetDefaultQueryDescriptor : IParameterWrapper {
		public String queryUUID;
	}
}
