/*
 * Records one change to an item: a numeric change type, the before and after state ids, and a
 * handle to the changed item.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmChange : Value {
		/// <summary>
		/// ChangeType is a raw int with no enum attached; an omitted value reads as 0.
		/// </summary>
		[DataMember(Name="changeType", Order=1)]
		public int ChangeType { get; set; }
		
		[DataMember(Name="beforeStateId", Order=2)]
		public string BeforeStateId { get; set; }
		
		[DataMember(Name="afterStateId", Order=3)]
		public string AfterStateId { get; set; }
		
		[DataMember(Name="item", Order=4)]
		public ScmHandle Item { get; set; }
	}
}
