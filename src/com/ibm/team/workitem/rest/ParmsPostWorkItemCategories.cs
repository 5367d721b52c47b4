/*
 * Carries a project area and a single categories string to post.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsPostWorkItemCategories : IParameterWrapper {
	public string projectAreaItemId;
	public string categories;
}
}
