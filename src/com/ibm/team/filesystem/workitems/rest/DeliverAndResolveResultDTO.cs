/*
 * Extends the deliver result with a work-item result, which is written after the base's members.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class DeliverAndResolveResultDTO : com.ibm.team.filesystem.rest.client.changeset.DeliverResultDTO {
		[DataMember(Name="workItemResult",Order=1)]
		public WorkItemResultDTO WorkItemResult { get; set; }
	}
}
