/*
 * Extends ProcessAreaDTO with a description, member contributors and a summary. Its Order numbers
 * restart at 1, which works because base members are written first.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class ProjectAreaDTO
		: ProcessAreaDTO
	{
		
		[DataMember(Name=@"description", Order=1)]
		public string Description { get; set; } 
		
		[DataMember(Name=@"members", Order=2)]
		public ContributorDTO[] Members { get; set; } 
		
		[DataMember(Name=@"summary", Order=3)]
		public string Summary { get; set; } 
		
	}
}
