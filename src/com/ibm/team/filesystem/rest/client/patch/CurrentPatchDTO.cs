/*
 * Describes the patch in progress: the workspace and component it applies to, its
 * ChangeSetSourceDTO, the target change set id, and the per-versionable changes it carries.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class CurrentPatchDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "workspaceId", Order = 1)]
		public string WorkspaceId { get; set; }
	
		[DataMemberAttribute(Name = "componentId", Order = 2)]
		public string ComponentId { get; set; }
	
		[DataMemberAttribute(Name = "source", Order = 3)]
		public ChangeSetSourceDTO Source { get; set; }
	
		[DataMemberAttribute(Name = "targetChangeSetId", Order = 4)]
		public string TargetChangeSetId { get; set; }
	
		/// <summary>
		/// Changes is null, not empty, when its key is absent, so check it before looping.
		/// </summary>
		[DataMemberAttribute(Name = "changes", Order = 5)]
		public VersionableChangeDTO[] Changes { get; set; }
	}
}
