/*
 * Links one contributor to that person's state within an approval, given as a plain string.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem.workitems.rest {
	[DataContract(Namespace="com.ibm.team.filesystem.workitems.rest")]
	public class ApproverDTO : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="approver",Order=1)]
		public ContributorDTO Approver { get; set; }
		[DataMember(Name="state",Order=2)]
		public string State { get; set; }
	}
}
