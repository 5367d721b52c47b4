/*
 * Carries a name filter and an optional start index and count for paging.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsGetContributors : IParameterWrapper {
	public string nameFilter;
	public int? startIndex;
	public int? count;
}
}
