/*
 * Carries a cancelled flag, the ids of committed change sets, three dilemma objects and
 * out-of-sync shares. DeliverResultDTO and DiscardResultDTO use the same cancelled, commitDilemma,
 * outOfSyncShares, sandboxUpdateDilemma and updateDilemma keys with the same types.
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
   public class CheckInResultDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// Cancelled defaults to false, so a result with no cancellation data reads as not cancelled.
      /// </summary>
      [DataMember(Name="cancelled", Order=1)]
      public bool Cancelled { get; set; }
      
      /// <summary>
      /// Committed change sets are listed as string ids, not as handles as in Resolution.
      /// </summary>
      [DataMember(Name="changeSetsCommitted", Order=2)]
      public string[] ChangeSetsCommitted { get; set; }
      
      /// <summary>
      /// Each dilemma member is one object reference and may be null, so readers must test each
      /// before use.
      /// </summary>
      [DataMember(Name="commitDilemma", Order=3)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
      
      [DataMember(Name="outOfSyncShares", Order=4)]
      public global::com.ibm.team.filesystem.rest.client.core.ShareDTO[] OutOfSyncShares { get; set; }
      
      [DataMember(Name="sandboxUpdateDilemma", Order=5)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
      
      [DataMember(Name="updateDilemma", Order=6)]
      public global::com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
   }
   

}
