/*
 * Carries the queryUUID of the one descriptor getQueryDescriptor returns.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetQueryDescriptor : IParameterWrapper {
		public String queryUUID;
	}
}
