/*
 * Carries one plan's descriptive fields as a data contract. Each property is serialized under the
 * camel-case name in its DataMember attribute, in the listed Order.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest.vsclient {
	[DataContract(Namespace="com.ibm.team.apt.rest.vsclient")]
	public class PlanDTO
		: Value
	{
		
		[DataMember(Name=@"label", Order=1)]
		public string Label { get; set; } 
		
		[DataMember(Name=@"itemId", Order=2)]
		public string ItemId { get; set; } 
		
		[DataMember(Name=@"webURL", Order=3)]
		public string WebURL { get; set; } 
		
		[DataMember(Name=@"owner", Order=4)]
		public string Owner { get; set; } 
		
		[DataMember(Name=@"planType", Order=5)]
		public string PlanType { get; set; } 
		
		/// <summary>
		/// The iteration is referenced only by its item id string, not by a handle object.
		/// </summary>
		[DataMember(Name=@"iterationItemId", Order=6)]
		public string IterationItemId { get; set; } 
		
	}
}
