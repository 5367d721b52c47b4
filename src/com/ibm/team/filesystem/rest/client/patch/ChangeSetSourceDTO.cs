/*
 * Names where a change set comes from, as source id and source type strings plus a free-text
 * description. It is used as the entries of AcceptQueueDTO.AcceptQueue and as
 * CurrentPatchDTO.Source.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ChangeSetSourceDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "sourceId", Order = 1)]
		public string SourceId { get; set; }
	
		[DataMemberAttribute(Name = "sourceType", Order = 2)]
		public string SourceType { get; set; }
	
		[DataMemberAttribute(Name = "description", Order = 3)]
		public string Description { get; set; }
	}
}
