/*
 * Pairs one UIItemDTO value with an int count; a missing count reads as 0. HistogramDTO holds an
 * array of these.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.query.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.query.rest.dto")]
	public class GroupCountDTO : com.ibm.team.repository.dtos.Value {
	
		
			[DataMember(Name = "value", Order=1)]
			public UIItemDTO  Value {
				get; set; } 
			
			[DataMember(Name = "count", Order=2)]
			public int  Count {
				get; set; } 
			
				}

}
