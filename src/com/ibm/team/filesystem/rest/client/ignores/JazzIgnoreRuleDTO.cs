/*
 * Extends IgnoreRuleDTO with a pattern, a scope string and a PathDTO.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.ignores
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
   public class JazzIgnoreRuleDTO : IgnoreRuleDTO
   {
      /// <summary>
      /// Order restarts at 1 because data-contract ordering is per class: the inherited ruleType is
      /// written first, then pattern, scope and path.
      /// </summary>
      [DataMember(Name = "pattern", Order = 1)]
      public string Pattern { get; set; }
      [DataMember(Name = "scope", Order = 2)]
      public string Scope { get; set; }
      [DataMember(Name = "path", Order = 3)]
      public PathDTO Path { get; set; }
   }
}
