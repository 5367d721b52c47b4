/*
 * Represents one result row: a separate id, item id and state id, an int state group, label and
 * icon URL string arrays, ListDTO info entries and a location URI.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class ResultRowDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "id", Order=1)]
			public string  Id {
				get; set; } 
			
			[DataMember(Name = "itemId", Order=2)]
			public string  ItemId {
				get; set; } 
			
			[DataMember(Name = "stateId", Order=3)]
			public string  StateId {
				get; set; } 
			
			[DataMember(Name = "stateGroup", Order=4)]
			public int  StateGroup {
				get; set; } 
			
			/// <summary>
			/// Labels and IconUrls are separate arrays; nothing here keeps their length or order in
			/// step with ResultSetDTO.Headers.
			/// </summary>
			[DataMember(Name = "labels", Order=5)]
			public string[]  Labels {
				get; set; } 
			
			[DataMember(Name = "iconUrls", Order=6)]
			public string[]  IconUrls {
				get; set; } 
			
			[DataMember(Name = "info", Order=7)]
			public ListDTO[]  Info {
				get; set; } 
			
			[DataMember(Name = "locationUri", Order=8)]
			public string  LocationUri {
				get; set; } 
			
				}

}
