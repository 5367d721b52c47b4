/*
 * A minimal work item: its item id string, its int id and its summary.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class WorkItemDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="itemId",Order=1)]
		public string ItemId { get; set; }
		[DataMember(Name="id",Order=2)]
		public int Id { get; set; }
		[DataMember(Name="summary",Order=3)]
		public string Summary { get; set; }
	}
}
