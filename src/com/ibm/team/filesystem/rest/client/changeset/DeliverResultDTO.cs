/*
 * Carries a deliver result across sixteen ordered members: a cancelled flag, dilemma objects,
 * component, lock and sync reports, and structured update reports. It contains every key of
 * DiscardResultDTO, and adds component flow, history reordering, locks-held, structured result and
 * component sync members.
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
   public class DeliverResultDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="cancelled", Order=1)]
      public bool Cancelled { get; set; }
      
      [DataMember(Name="commitDilemma", Order=2)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
      
      /// <summary>
      /// ComponentsToFlow is a single bool, while ComponentOperations below is an array. The flag
      /// alone does not say how many components are affected.
      /// </summary>
      [DataMember(Name="componentsToFlow", Order=3)]
      public bool ComponentsToFlow { get; set; }
      
      [DataMember(Name="componentOperations", Order=4)]
      public global::com.ibm.team.filesystem.rest.client.changeset.WorkspaceComponentOperationsDTO[] ComponentOperations { get; set; }
      
      /// <summary>
      /// Components are listed here by string id, but as ComponentSyncDTO objects in the last two
      /// members.
      /// </summary>
      [DataMember(Name="componentsWithIncomingReplace", Order=5)]
      public string[] ComponentsWithIncomingReplace { get; set; }
      
      /// <summary>
      /// This member has the same type and key as in DiscardResultDTO, where it sits at Order 3
      /// instead of 6.
      /// </summary>
      [DataMember(Name="configurationsWithUncheckedInChanges", Order=6)]
      public global::com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
      
      /// <summary>
      /// Holds DeliveryRequiresHistoryReorderingDTO entries, each naming a source workspace, a
      /// target workspace and a component by item id string.
      /// </summary>
      [DataMember(Name="deliveryRequiresHistoryReordering", Order=7)]
      public global::com.ibm.team.filesystem.rest.client.changeset.DeliveryRequiresHistoryReorderingDTO[] DeliveryRequiresHistoryReordering { get; set; }
      
      /// <summary>
      /// FlowToNonDefaultTarget is a plain bool, so an unset value reads as false.
      /// </summary>
      [DataMember(Name="flowToNonDefaultTarget", Order=8)]
      public bool FlowToNonDefaultTarget { get; set; }
      
      [DataMember(Name="outOfSyncShares", Order=9)]
      public global::com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
      
      /// <summary>
      /// LocksToRelease and LocksWereHeld share the StreamLockReportDTO type, so only the key tells
      /// the two lists apart.
      /// </summary>
      [DataMember(Name="locksToRelease", Order=10)]
      public global::com.ibm.team.filesystem.rest.client.locks.StreamLockReportDTO[] LocksToRelease { get; set; }
      
      [DataMember(Name="locksWereHeld", Order=11)]
      public global::com.ibm.team.filesystem.rest.client.locks.StreamLockReportDTO[] LocksWereHeld { get; set; }
      
      /// <summary>
      /// Holds StructuredUpdateReportDTO entries, a type from this changeset namespace rather than
      /// the scm UpdateReport used in Resolution.
      /// </summary>
      [DataMember(Name="structuredResult", Order=12)]
      public global::com.ibm.team.filesystem.rest.client.changeset.StructuredUpdateReportDTO[] StructuredResult { get; set; }
      
      [DataMember(Name="sandboxUpdateDilemma", Order=13)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
      
      [DataMember(Name="updateDilemma", Order=14)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
      
      /// <summary>
      /// Both sync lists use ComponentSyncDTO, so the key alone separates conflicting targets from
      /// multiple participants.
      /// </summary>
      [DataMember(Name="componentsWithConflictingTargets", Order=15)]
      public global::com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO[] ComponentsWithConflictingTargets { get; set; }
      
      [DataMember(Name="componentsWithMultipleParticipants", Order=16)]
      public global::com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO[] ComponentsWithMultipleParticipants { get; set; }
   }
   

}
