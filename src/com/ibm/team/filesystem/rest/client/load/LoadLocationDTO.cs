/*
 * Locates a load source as a data contract: repository URL and id, a context item id with a
 * workspace flag, component and versionable item ids, and a versionable type string. Its wire
 * order puts repositoryURL before repositoryId, the reverse of WorkspaceDTO.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadLocationDTO : Value
   {
      [DataMember(Name = "repositoryURL", Order = 1)]
      public string RepositoryURL { get; set; }
      [DataMember(Name = "repositoryId", Order = 2)]
      public string RepositoryId { get; set; }
      [DataMember(Name = "contextItemId", Order = 3)]
      public string ContextItemId { get; set; }
      /// <summary>
      /// Reads false when absent from incoming data.
      /// </summary>
      [DataMember(Name = "isWorkspaceContext", Order = 4)]
      public bool IsWorkspaceContext { get; set; }
      [DataMember(Name = "componentItemId", Order = 5)]
      public string ComponentItemId { get; set; }
      [DataMember(Name = "versionableItemId", Order = 6)]
      public string VersionableItemId { get; set; }
      [DataMember(Name = "versionableItemType", Order = 7)]
      public string VersionableItemType { get; set; }
   }
}
