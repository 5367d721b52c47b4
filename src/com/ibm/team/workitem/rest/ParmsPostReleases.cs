/*
 * Carries a project area and a single releases string to post.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostReleases : IParameterWrapper {
	public string projectAreaItemId;
	public string releases;
}
}
