/*
 * Carries a mail configuration string and the uuid it belongs to.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostContributorMailConfig : IParameterWrapper {
	public string configuration;
	public string uuid;
}
}
