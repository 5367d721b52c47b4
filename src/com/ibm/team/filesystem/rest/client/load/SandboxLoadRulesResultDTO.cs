/*
 * Returns a sandbox's load rules as a data contract, with a cancelled flag, out-of-sync shares and
 * an optional sandbox update dilemma.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class SandboxLoadRulesResultDTO : Value
   {
      /// <summary>
      /// Written first, as Order 1; reads false when absent.
      /// </summary>
      [DataMember(Name = "cancelled", Order = 1)]
      public bool Cancelled { get; set; }
      /// <summary>
      /// LoadRules and LoadRuleFiles share SandboxLoadRuleDTO as element type; only the wire keys
      /// separate them.
      /// </summary>
      [DataMember(Name = "loadRules", Order = 2)]
      public SandboxLoadRuleDTO[] LoadRules { get; set; }
      [DataMember(Name = "loadRuleFiles", Order = 3)]
      public SandboxLoadRuleDTO[] LoadRuleFiles { get; set; }
      [DataMember(Name = "outOfSyncShares", Order = 4)]
      public ShareDTO[] OutOfSyncShares { get; set; }
      [DataMember(Name = "sandboxUpdateDilemma", Order = 5)]
      public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
   }
}
