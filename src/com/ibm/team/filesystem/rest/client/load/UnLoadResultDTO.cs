/*
 * Returns an unload's outcome as a data contract: a cancelled flag, out-of-sync shares,
 * configurations with unchecked-in changes and three dilemma objects for sandbox update, commit
 * and update.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class UnLoadResultDTO : Value
   {
      [DataMember(Name = "cancelled", Order = 1)]
      public bool Cancelled { get; set; }
      [DataMember(Name = "outOfSyncShares", Order = 2)]
      public ShareDTO[] OutOfSyncShares { get; set; }
      /// <summary>
      /// The three dilemma members are each null when absent, so each needs its own null check
      /// before its lists are read.
      /// </summary>
      [DataMember(Name = "sandboxUpdateDilemma", Order = 3)]
      public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
      [DataMember(Name = "configurationsWithUncheckedInChanges", Order = 4)]
      public ConfigurationWithUncheckedInChanges2DTO[] ConfigurationsWithUncheckedInChanges { get; set; }
      [DataMember(Name = "commitDilemma", Order = 5)]
      public com.ibm.team.filesystem.rest.client.dilemma.CommitDilemmaDTO CommitDilemma { get; set; }
      [DataMember(Name = "updateDilemma", Order = 6)]
      public com.ibm.team.filesystem.rest.client.dilemma.UpdateDilemmaDTO UpdateDilemma { get; set; }
   }
}
