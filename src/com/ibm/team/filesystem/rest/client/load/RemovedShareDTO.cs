/*
 * Pairs a share with its count of uncommitted changes as a data contract;
 * LoadEvaluationDTO.SharesToBeRemoved holds these.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class RemovedShareDTO : Value
   {
      /// <summary>
      /// Reads 0 when absent, the same as a share with no such changes.
      /// </summary>
      [DataMember(Name = "uncommittedChangeCount", Order = 1)]
      public int UncommittedChangeCount { get; set; }
      [DataMember(Name = "share", Order = 2)]
      public com.ibm.team.filesystem.rest.client.core.ShareDTO Share { get; set; }
   }
}
