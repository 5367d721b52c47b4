/*
 * Holds a fuller workspace record as a data contract: it repeats the identity members of
 * WorkspaceDTO rather than inheriting them, and adds components, hierarchies, flow entries, owner,
 * read scope, lock and sandbox settings. Each member's wire key comes from its Name and its
 * written position from Order 1 to 15, so inserting a member mid-sequence shifts the position of
 * every member after it.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
   public class WorkspaceDetailsDTO : Value
   {
      [DataMember(Name = "components", Order = 1)]
      public WorkspaceComponentDTO[] Components { get; set; }
      [DataMember(Name = "componentHierarchies", Order = 2)]
      public ComponentHierarchyDTO[] ComponentHierarchies { get; set; }
      [DataMember(Name = "description", Order = 3)]
      public string Description { get; set; }
      /// <summary>
      /// Each entry is a WorkspaceFlowEntryDTO; the array is null when the member is absent, which
      /// differs from an empty array.
      /// </summary>
      [DataMember(Name = "flowEntries", Order = 4)]
      public WorkspaceFlowEntryDTO[] FlowEntries { get; set; }
      [DataMember(Name = "itemId", Order = 5)]
      public string ItemId { get; set; }
      [DataMember(Name = "name", Order = 6)]
      public string Name { get; set; }
      [DataMember(Name = "owner", Order = 7)]
      public IAuditableHandle Owner { get; set; }
      [DataMember(Name = "readScope", Order = 8)]
      public ReadScopeDTO ReadScope { get; set; }
      [DataMember(Name = "repositoryId", Order = 9)]
      public string RepositoryId { get; set; }
      [DataMember(Name = "repositoryURL", Order = 10)]
      public string RepositoryURL { get; set; }
      [DataMember(Name = "stream", Order = 11)]
      public bool Stream { get; set; }
      /// <summary>
      /// Held as one string rather than an array.
      /// </summary>
      [DataMember(Name = "exclusiveFileLockPatterns", Order = 12)]
      public string ExclusiveFileLockPatterns { get; set; }
      [DataMember(Name = "lockedBy", Order = 13)]
      public com.ibm.team.filesystem.rest.client.locks.ContributorNameDTO LockedBy { get; set; }
      [DataMember(Name = "sandboxSubfolder", Order = 14)]
      public string SandboxSubfolder { get; set; }
      /// <summary>
      /// Reads false when absent, like Stream.
      /// </summary>
      [DataMember(Name = "useDefaultSandboxSubfolder", Order = 15)]
      public bool UseDefaultSandboxSubfolder { get; set; }
   }
}
