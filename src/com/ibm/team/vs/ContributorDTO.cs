/*
 * Describes a contributor as a RepoItemDTO. The base item id and state id come first, followed by
 * an archived flag, e-mail, name, role strings, user id and an array of ProcessAreaDTO trees.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class ContributorDTO
		: RepoItemDTO
	{
		
		[DataMember(Name=@"archived", Order=1)]
		public bool Archived { get; set; } 
		
		[DataMember(Name=@"emailAddress", Order=2)]
		public string EmailAddress { get; set; } 
		
		[DataMember(Name=@"name", Order=3)]
		public string Name { get; set; } 
		
		[DataMember(Name=@"roles", Order=4)]
		public string[] Roles { get; set; } 
		
		[DataMember(Name=@"userId", Order=5)]
		public string UserId { get; set; } 
		
		[DataMember(Name=@"processAreas", Order=6)]
		public ProcessAreaDTO[] ProcessAreas { get; set; } 
		
	}
}
