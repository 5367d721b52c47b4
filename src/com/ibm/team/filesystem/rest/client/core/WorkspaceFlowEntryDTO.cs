/*
 * Describes one flow entry as a data contract: six flags in incoming/outgoing pairs (plain,
 * current, default), a repository identity, scoped component ids and a workspace item id.
 * WorkspaceDetailsDTO.FlowEntries holds these.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.core
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
   public class WorkspaceFlowEntryDTO : Value
   {
      /// <summary>
      /// Each of the six flags reads false when missing from incoming data, so an absent flag and
      /// an explicit false cannot be told apart.
      /// </summary>
      [DataMember(Name = "incomingFlow", Order = 1)]
      public bool IncomingFlow { get; set; }
      [DataMember(Name = "outgoingFlow", Order = 2)]
      public bool OutgoingFlow { get; set; }
      [DataMember(Name = "currentIncomingFlow", Order = 3)]
      public bool CurrentIncomingFlow { get; set; }
      [DataMember(Name = "currentOutgoingFlow", Order = 4)]
      public bool CurrentOutgoingFlow { get; set; }
      [DataMember(Name = "defaultIncomingFlow", Order = 5)]
      public bool DefaultIncomingFlow { get; set; }
      [DataMember(Name = "defaultOutgoingFlow", Order = 6)]
      public bool DefaultOutgoingFlow { get; set; }
      [DataMember(Name = "repositoryId", Order = 7)]
      public string RepositoryId { get; set; }
      [DataMember(Name = "repositoryURL", Order = 8)]
      public string RepositoryURL { get; set; }
      /// <summary>
      /// Null when absent, which differs from an empty array.
      /// </summary>
      [DataMember(Name = "scopedComponentItemIds", Order = 9)]
      public string[] ScopedComponentItemIds { get; set; }
      [DataMember(Name = "workspaceItemId", Order = 10)]
      public string WorkspaceItemId { get; set; }
   }
}
