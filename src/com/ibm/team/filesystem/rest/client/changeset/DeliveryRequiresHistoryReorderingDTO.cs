/*
 * Names one source workspace, one target workspace and one component by item id strings.
 * DeliverResultDTO reports an array of these.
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
   public class DeliveryRequiresHistoryReorderingDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// All three ids are plain strings, so nothing here checks that the two workspace ids differ
      /// or that any of them is non-null.
      /// </summary>
      [DataMember(Name="workspaceItemId", Order=1)]
      public string WorkspaceItemId { get; set; }
      
      [DataMember(Name="targetWorkspaceItemId", Order=2)]
      public string TargetWorkspaceItemId { get; set; }
      
      /// <summary>
      /// The component being delivered
      /// </summary>
      [DataMember(Name="componentItemId", Order=3)]
      public string ComponentItemId { get; set; }
   }
   

}
