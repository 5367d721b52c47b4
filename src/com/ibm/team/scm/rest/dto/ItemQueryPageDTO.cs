/*
 * Carries one page of query results as an array of item ids, plus a token item id, a HasMore flag
 * and a start position, serialized in that order.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class ItemQueryPageDTO : Virtual {
		[DataMember(Name="resultItemIds", Order=1)]
		public string[] ResultItemIds { get; set; }
		
		[DataMember(Name="tokenItemId", Order=2)]
		public string TokenItemId { get; set; }
		
		/// <summary>
		/// HasMore and StartPosition read as false and 0 when their keys are absent from the input.
		/// </summary>
		[DataMember(Name="hasMore", Order=3)]
		public bool HasMore { get; set; }
		
		[DataMember(Name="startPosition", Order=4)]
		public int StartPosition { get; set; }
	}
}
