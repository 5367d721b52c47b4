/*
 * Carries five string identifiers that name one lock entry: repository, repository item,
 * workspace, component and versionable item. The wire keys come from each DataMember Name, so
 * renaming a C# property leaves the payload unchanged, but editing a Name breaks peers that use
 * the old key.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
	public class LockEntryDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "repositoryId", Order = 1)]
		public string RepositoryId { get; set; }
	
		[DataMemberAttribute(Name = "repositoryItemId", Order = 2)]
		public string RepositoryItemId { get; set; }
	
		[DataMemberAttribute(Name = "workspaceItemId", Order = 3)]
		public string WorkspaceItemId { get; set; }
	
		[DataMemberAttribute(Name = "componentItemId", Order = 4)]
		public string ComponentItemId { get; set; }
	
		[DataMemberAttribute(Name = "versionableItemId", Order = 5)]
		public string VersionableItemId { get; set; }
	}
}
