/*
 * Carries the uuid of the contributor whose mail configuration is read.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetContributorMailConfig : IParameterWrapper {
	public string uuid;
}
}
