/*
 * Lists versionable locks within one component, keyed by the component's item id, as a data
 * contract.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
   public class ComponentLockReportDTO : Value
   {
      [DataMember(Name = "componentItemId", Order = 1)]
      public string ComponentItemId { get; set; }
      /// <summary>
      /// Null when absent, which differs from an empty array.
      /// </summary>
      [DataMember(Name = "versionableLocks", Order = 2)]
      public VersionableLockDTO[] VersionableLocks { get; set; }
   }
}
