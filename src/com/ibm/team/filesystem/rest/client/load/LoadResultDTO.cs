/*
 * Returns a load's outcome as a data contract: an optional sandbox update dilemma, load rule
 * problems as StatusDTO entries, read failure messages as strings and a cancelled flag.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadResultDTO : Value
   {
      /// <summary>
      /// Null when absent, so callers check it before reading its lists.
      /// </summary>
      [DataMember(Name = "sandboxUpdateDilemma", Order = 1)]
      public com.ibm.team.filesystem.rest.client.dilemma.SandboxUpdateDilemmaDTO SandboxUpdateDilemma { get; set; }
      [DataMember(Name = "loadRuleProblems", Order = 2)]
      public com.ibm.team.filesystem.rest.client.core.StatusDTO[] LoadRuleProblems { get; set; }
      [DataMember(Name = "eclipseReadFailureMessage", Order = 3)]
      public string[] EclipseReadFailureMessage { get; set; }
      [DataMember(Name = "cancelled", Order = 4)]
      public bool Cancelled { get; set; }
   }
}
