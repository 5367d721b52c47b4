/*
 * Wraps a list of ignore rules whose elements are typed as the base IgnoreRuleDTO, so any subclass
 * instance fits.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.ignores
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
   public class IgnoreRulesDTO : Value
   {
      [DataMember(Name = "rules", Order = 1)]
      public IgnoreRuleDTO[] Rules { get; set; }
   }
}
