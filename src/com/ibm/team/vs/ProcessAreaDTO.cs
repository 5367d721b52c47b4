/*
 * Base for project and team area DTOs: a name, an archived flag and a recursive Children array of
 * ProcessAreaDTO, on top of RepoItemDTO's ids.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class ProcessAreaDTO
		: RepoItemDTO
	{
		
		[DataMember(Name=@"name", Order=1)]
		public string Name { get; set; } 
		
		[DataMember(Name=@"children", Order=2)]
		public ProcessAreaDTO[] Children { get; set; } 
		
		[DataMember(Name=@"archived", Order=3)]
		public bool Archived { get; set; } 
		
	}
}
