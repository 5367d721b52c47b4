/*
 * Carries two string arrays and optional flags for including links and approvals.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetWorkItems : IParameterWrapper {
	public string[] s;
	public string[] a;
	public bool? includeLinks;
	public bool? includeApprovals;
}
}
