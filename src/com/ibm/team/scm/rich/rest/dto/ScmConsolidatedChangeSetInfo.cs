/*
 * Summarizes a change set with its item id, comment, author handle and last change date as a
 * string, plus an Active flag that reads false when omitted.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmConsolidatedChangeSetInfo : Value {
		[DataMember(Name="itemId", Order=1)]
		public string ItemId { get; set; }
		
		[DataMember(Name="comment", Order=2)]
		public string Comment { get; set; }
		
		[DataMember(Name="author", Order=3)]
		public ScmHandle Author { get; set; }
		
		[DataMember(Name="lastChangeDate", Order=4)]
		public string LastChangeDate { get; set; }
		
		[DataMember(Name="active", Order=5)]
		public bool Active { get; set; }
	}
}
