/*
 * Lists contributor handles for a project area's read access list and refers back to that area by
 * handle. ProjectArea holds the reverse reference through its ReadAccessList member.
 */
using com.ibm.team.repository;

using System.Runtime.Serialization;
namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class ReadAccessList
		: Auditable, IReadAccessListHandle
	{
		
		[DataMember(Name=@"internalContributors", Order=1)]
		public IContributorHandle[] InternalContributors { get; set; } 
		
		[DataMember(Name=@"projectArea", Order=2)]
		public IProjectAreaHandle ProjectArea { get; set; } 
		
	}
}
