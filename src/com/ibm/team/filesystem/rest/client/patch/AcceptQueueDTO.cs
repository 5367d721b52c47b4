/*
 * One page of the accept queue: the queued change-set sources, the patch currently in progress,
 * and a PageDescriptorDTO that says which slice of the queue this page holds.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class AcceptQueueDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "acceptQueue", Order = 1)]
		public ChangeSetSourceDTO[] AcceptQueue { get; set; }
	
		[DataMemberAttribute(Name = "currentPatch", Order = 2)]
		public CurrentPatchDTO CurrentPatch { get; set; }
	
		[DataMemberAttribute(Name = "pageDescriptor", Order = 3)]
		public PageDescriptorDTO PageDescriptor { get; set; }
	}
}
