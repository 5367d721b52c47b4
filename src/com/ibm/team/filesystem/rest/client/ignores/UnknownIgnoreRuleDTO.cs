/*
 * Extends IgnoreRuleDTO with a provider type and a description; as in JazzIgnoreRuleDTO, the
 * inherited ruleType is written before these two members.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.ignores
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
   public class UnknownIgnoreRuleDTO : IgnoreRuleDTO
   {
      [DataMember(Name = "providerType", Order = 1)]
      public string ProviderType { get; set; }
      [DataMember(Name = "description", Order = 2)]
      public string Description { get; set; }
   }
}
