/*
 * Carries the single uuid string for getProcessAreaByUUID, which returns a ProcessAreaDTO.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsGetProcessAreaByUUID : IParameterWrapper {
		public String uuid;
	}
}
