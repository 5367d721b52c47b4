/*
 * Reports two independent flags as a data contract, noDescriptorsFound and then ignoredErrors;
 * both read false when absent, so a default instance reports neither condition.
 */
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.corruption
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.corruption")]
   public class RebuildCopyFileAreaDTO : Value
   {
      [DataMember(Name = "noDescriptorsFound", Order = 1)]
      public bool NoDescriptorsFound { get; set; }
      [DataMember(Name = "ignoredErrors", Order = 2)]
      public bool IgnoredErrors { get; set; }
   }
}
