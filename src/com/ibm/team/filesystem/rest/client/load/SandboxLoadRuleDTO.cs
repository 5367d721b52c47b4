/*
 * Pairs a rule string with a ConnectionDescriptorDTO as a data contract; SandboxLoadRulesResultDTO
 * uses it for both LoadRules and LoadRuleFiles.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class SandboxLoadRuleDTO : Value
   {
      [DataMember(Name = "rule", Order = 1)]
      public string Rule { get; set; }
      [DataMember(Name = "connection", Order = 2)]
      public ConnectionDescriptorDTO Connection { get; set; }
   }
}
