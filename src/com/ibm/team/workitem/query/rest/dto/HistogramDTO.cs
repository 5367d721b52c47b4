/*
 * Groups counts of one attribute for the query named by QueryItemId: a total, the AttributeDTO
 * being grouped on, GroupCountDTO entries and StatusDTO problems.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class HistogramDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "queryItemId", Order=1)]
			public string  QueryItemId {
				get; set; } 
			
			/// <summary>
			/// Stored on its own; nothing here ties it to the sum of Counts.
			/// </summary>
			[DataMember(Name = "totalCount", Order=2)]
			public int  TotalCount {
				get; set; } 
			
			[DataMember(Name = "attribute", Order=3)]
			public AttributeDTO  Attribute {
				get; set; } 
			
			[DataMember(Name = "counts", Order=4)]
			public GroupCountDTO[]  Counts {
				get; set; } 
			
			[DataMember(Name = "problems", Order=5)]
			public StatusDTO[]  Problems {
				get; set; } 
			
				}

}
