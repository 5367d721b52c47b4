/*
 * Labels a team-area hierarchy with root team-area handles, a short summary string, longer details
 * and a development line handle. ProjectArea keeps an array of these alongside its hierarchy
 * records.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.process;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TeamAreaHierarchyTag
		: Value
	{
		
		[DataMember(Name=@"roots", Order=1)]
		public ITeamAreaHandle[] Roots { get; set; } 
		
		[DataMember(Name=@"descSummary", Order=2)]
		public string DescSummary { get; set; } 
		
		/// <summary>
		/// The details use the Content type, unlike the plain-string summary above.
		/// </summary>
		[DataMember(Name=@"descDetails", Order=3)]
		public Content DescDetails { get; set; } 
		
		[DataMember(Name=@"developmentLine", Order=4)]
		public IDevelopmentLineHandle DevelopmentLine { get; set; } 
		
	}
}
