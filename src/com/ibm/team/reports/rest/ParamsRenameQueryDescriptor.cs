/*
 * Pairs a queryUUID with the new name for postRenameQueryDescriptor.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsRenameQueryDescriptor : IParameterWrapper {
		public String queryUUID;
		public String name;
	}
}
