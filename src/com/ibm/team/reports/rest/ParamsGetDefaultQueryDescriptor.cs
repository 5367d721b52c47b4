/*
 * Scopes getDefaultQueryDescriptor by both a contributorUUID and a projectAreaUUID.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetDefaultQueryDescriptor : IParameterWrapper {
		public String contributorUUID;
		public String projectAreaUUID;
	}
}
