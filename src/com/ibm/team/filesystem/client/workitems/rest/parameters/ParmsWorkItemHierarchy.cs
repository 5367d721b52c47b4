/*
 * Names a repository URL and a search depth, and lists work items and change sets as arrays of
 * their own parameter types.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItemHierarchy")]
	public class ParmsWorkItemHierarchy : IValidatingParameterWrapper
	{
		/// <summary>
		/// A named value of -1 for searchDepth; an int field that is never set is 0, not this
		/// value.
		/// </summary>
		public const int UNBOUNDED = -1;
		public string repositoryUrl;
		public int searchDepth;
		public ParmsWorkItem[] workItems;
		public ParmsChangeSet[] changeSets;
	}
}
