/*
 * Lists change set item ids together with a workspace item id, the repository's id and URL, and a
 * handlingSuspended flag.
 */
using com;
using com.ibm;
using com.ibm.team;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.dto;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.changelog;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.dto2;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.changeset
{
   [DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
   public class GapChangeSetsDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="changeSetItemIds", Order=1)]
      public string[] ChangeSetItemIds { get; set; }
      
      /// <summary>
      /// HandlingSuspended is a plain bool, so an unset value reads as false.
      /// </summary>
      [DataMember(Name="handlingSuspended", Order=2)]
      public bool HandlingSuspended { get; set; }
      
      [DataMember(Name="repositoryId", Order=3)]
      public string RepositoryId { get; set; }
      
      /// <summary>
      /// The key is repositoryURL with capitals, unlike repositoryUri in ChangeLogRootEntryDTO. A
      /// case-sensitive reader treats them as different names.
      /// </summary>
      [DataMember(Name="repositoryURL", Order=4)]
      public string RepositoryURL { get; set; }
      
      [DataMember(Name="workspaceItemId", Order=5)]
      public string WorkspaceItemId { get; set; }
   }
   

}
