/*
 * Carries an item id, name, repository identity and a stream flag as a data contract; each
 * member's wire key comes from its explicit Name, so renaming a C# property leaves the wire format
 * unchanged.
 */
using com.ibm.team.scm;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
   public class WorkspaceDTO : Value
   {
      [DataMember(Name = "itemId", Order = 1)]
      public string ItemId { get; set; }
      [DataMember(Name = "name", Order = 2)]
      public string Name { get; set; }
      [DataMember(Name = "repositoryId", Order = 3)]
      public string RepositoryId { get; set; }
      [DataMember(Name = "repositoryURL", Order = 4)]
      public string RepositoryURL { get; set; }
      /// <summary>
      /// Reads false when the member is absent from incoming data.
      /// </summary>
      [DataMember(Name = "stream", Order = 5)]
      public bool Stream { get; set; }
   }
}
