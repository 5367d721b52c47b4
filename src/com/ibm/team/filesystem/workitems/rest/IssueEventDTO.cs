/*
 * One change in an issue's history: its author, a comment, the modification date as an unparsed
 * string, and an event type string.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class IssueEventDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="author",Order=1)]
		public ContributorDTO Author { get; set; }
		[DataMember(Name="comment",Order=2)]
		public string Comment { get; set; }
		[DataMember(Name="dateModified",Order=3)]
		public string DateModified { get; set; }
		[DataMember(Name="eventType",Order=4)]
		public string EventType { get; set; }
	}
}
