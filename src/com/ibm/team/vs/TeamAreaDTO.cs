/*
 * Has the same added shape as ProjectAreaDTO (description, members, summary), plus the
 * DevelopmentLineDTO of the team area, all serialized after ProcessAreaDTO's members.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class TeamAreaDTO
		: ProcessAreaDTO
	{
		
		[DataMember(Name=@"description", Order=1)]
		public string Description { get; set; } 
		
		[DataMember(Name=@"members", Order=2)]
		public ContributorDTO[] Members { get; set; } 
		
		[DataMember(Name=@"summary", Order=3)]
		public string Summary { get; set; } 
		
		[DataMember(Name=@"developmentLine", Order=4)]
		public DevelopmentLineDTO DevelopmentLine { get; set; } 
		
	}
}
