/*
 * Wraps the single type string passed to getRegisteredFriendsForApplicationType.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsApplicationType : IParameterWrapper {
		public String type;
	}
}
