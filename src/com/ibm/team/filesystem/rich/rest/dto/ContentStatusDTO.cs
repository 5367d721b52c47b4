/*
 * The status of a content item, with who deleted it and when. DeletedOn is a long, so it reads as
 * 0 when absent.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.filesystem.rich.rest.dto")]
	public class ContentStatusDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="status",Order=1)]
		public string Status { get; set; }
		[DataMember(Name="deletedByContributorId",Order=2)]
		public string DeletedByContributorId { get; set; }
		[DataMember(Name="deletedOn",Order=3)]
		public long DeletedOn { get; set; }
	}
}
