/*
 * Lists the queryUUIDs that postDeleteQueryDescriptors receives in one call.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsPostDeleteQueryDescriptors: IParameterWrapper {
		public String[] queryUUIDs;
	}
}
