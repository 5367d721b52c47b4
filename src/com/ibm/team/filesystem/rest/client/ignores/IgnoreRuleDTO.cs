/*
 * Base data contract for ignore rules, carrying only the ruleType string; JazzIgnoreRuleDTO and
 * UnknownIgnoreRuleDTO extend it.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.ignores
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
   public class IgnoreRuleDTO : Value
   {
      [DataMember(Name = "ruleType", Order = 1)]
      public string RuleType { get; set; }
   }
}
