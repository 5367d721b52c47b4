/*
 * Holds a label, a default marker and an item id, all as strings.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.items {
	[DataContract(Namespace="com.ibm.team.tpt.rest.items")]
	public class UIItemDTO
		: Value
	{
		
		[DataMember(Name=@"label", Order=1)]
		public string Label { get; set; } 
		
		/// <summary>
		/// Default is a string rather than a bool. Its wire name is the C# keyword default, which
		/// the attribute carries while the property uses a capitalized name.
		/// </summary>
		[DataMember(Name=@"default", Order=2)]
		public string Default { get; set; } 
		
		[DataMember(Name=@"itemId", Order=3)]
		public string ItemId { get; set; } 
		
	}
}
