/*
 * Records one parent team-area handle together with an array of child handles. ProjectArea stores
 * an array of these records to describe its team-area tree.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TeamAreaHierarchyRecord
		: Value
	{
		
		[DataMember(Name=@"parent", Order=1)]
		public ITeamAreaHandle Parent { get; set; } 
		
		[DataMember(Name=@"children", Order=2)]
		public ITeamAreaHandle[] Children { get; set; } 
		
	}
}
