/*
 * Returns a set of UIItemDTO choices together with a StatusDTO. UIItemDTO here resolves from this
 * namespace or the imported query namespace, not from com.ibm.team.tpt.rest.items, which is not
 * imported.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.valueset.rest.dto {
	[DataContract(Namespace="com.ibm.team.workitem.valueset.rest.dto")]
	public class ValueSetDTO
		: Value
	{
		
		[DataMember(Name=@"valueSet", Order=1)]
		public UIItemDTO[] ValueSet { get; set; } 
		
		[DataMember(Name=@"status", Order=2)]
		public StatusDTO Status { get; set; } 
		
	}
}
