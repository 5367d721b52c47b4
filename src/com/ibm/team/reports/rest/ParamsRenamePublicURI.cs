/*
 * Pairs oldURI with newURI for postRenamePublicURI, which returns nothing.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
	public class ParamsRenamePublicURI : IParameterWrapper {
		public String oldURI;
		public String newURI;
	}
}
