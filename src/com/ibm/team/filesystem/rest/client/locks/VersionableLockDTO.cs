/*
 * One lock record made of two string ids, a contributor and a versionable item; either is null
 * when its key is absent from the payload.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class VersionableLockDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "contributorItemId", Order = 1)]
		public string ContributorItemId { get; set; }
	
		[DataMemberAttribute(Name = "versionableItemId", Order = 2)]
		public string VersionableItemId { get; set; }
	}
}
