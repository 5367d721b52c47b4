/*
 * Carries a cancelled flag, a commit dilemma, configurations with unchecked-in changes,
 * out-of-sync shares, sandbox and update dilemmas and locks to release. Every key also appears in
 * DeliverResultDTO, but the Order values differ, so the two types produce different element
 * sequences.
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
   public class DiscardResultDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// Cancelled is at Order 1, as in CheckInResultDTO and DeliverResultDTO, and defaults to
      /// false.
      /// </summary>
      [DataMember(Name="cancelled", Order=1)]
      public bool Cancelled { get; set; }
      
      [DataMember(Name="commitDilemma", Order=2)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
      
      /// <summary>
      /// This member is at Order 3 here but at Order 6 in DeliverResultDTO.
      /// </summary>
      [DataMember(Name="configurationsWithUncheckedInChanges", Order=3)]
      public global::com.ibm.team.filesystem.rest.client.core.ConfigurationWithUncheckedInChangesDTO[] ConfigurationsWithUncheckedInChanges { get; set; }
      
      [DataMember(Name="outOfSyncShares", Order=4)]
      public global::com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
      
      [DataMember(Name="sandboxUpdateDilemma", Order=5)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
      
      [DataMember(Name="updateDilemma", Order=6)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
      
      /// <summary>
      /// LocksToRelease sits last at Order 7 here, but at Order 10 in DeliverResultDTO.
      /// </summary>
      [DataMember(Name="locksToRelease", Order=7)]
      public global::com.ibm.team.filesystem.rest.client.locks.StreamLockReportDTO[] LocksToRelease { get; set; }
   }
   

}
