/*
 * Carries a template's name and description, its project area ID, and arrays of variables and work
 * items.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParmsCreateWorkItemTemplate : IParameterWrapper {
	public string name;
	public string description;
	public string projectAreaId;
	public string[] variables;
	public string[] workitems;
}
}
