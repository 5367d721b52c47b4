/*
 * Gives getMissingSharedReportDescriptors a processAreaUUID and a sourceProjectAreaUUID as two
 * separate strings.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetMissingSharedReportDescriptors : IParameterWrapper {
		public String processAreaUUID;
		public String sourceProjectAreaUUID;
	}
}
