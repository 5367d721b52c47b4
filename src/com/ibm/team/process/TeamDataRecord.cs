/*
 * Stores a string key with a contributor handle and two string values.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TeamDataRecord
		: Value
	{
		
		[DataMember(Name=@"key", Order=1)]
		public string Key { get; set; } 
		
		[DataMember(Name=@"contributor", Order=2)]
		public IContributorHandle Contributor { get; set; } 
		
		[DataMember(Name=@"value", Order=3)]
		public string Value { get; set; } 
		
		/// <summary>
		/// Value2 is a second, independent string, and nothing here ties it to Value.
		/// </summary>
		[DataMember(Name=@"value2", Order=4)]
		public string Value2 { get; set; } 
		
	}
}
