/*
 * Describes an access context: a display name, a context id, an archived flag, an icon URL,
 * whether it is the default, and a type string.
 */
using System;
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]
	public class AccessContextDTO
		: Value
	{
		
		[DataMember(Name=@"name", Order=1)]
		public string Name { get; set; } 
		
		[DataMember(Name=@"contextId", Order=2)]
		public string ContextId { get; set; } 
		
		[DataMember(Name=@"archived", Order=3)]
		public bool Archived { get; set; } 
		
		[DataMember(Name=@"iconUrl", Order=4)]
		public string IconUrl { get; set; } 
		
		/// <summary>
		/// IsDefault is set per entry, and nothing here prevents several contexts in a list from
		/// all claiming the default.
		/// </summary>
		[DataMember(Name=@"isDefault", Order=5)]
		public bool IsDefault { get; set; } 
		
		/// <summary>
		/// Type is free text, with no set of allowed values enforced here.
		/// </summary>
		[DataMember(Name=@"type", Order=6)]
		public string Type { get; set; } 
		
	}
}
