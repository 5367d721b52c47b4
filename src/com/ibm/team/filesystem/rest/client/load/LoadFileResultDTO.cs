/*
 * Identifies one file by item id and state id and carries a StatusDTO for its failure;
 * LoadFileOperationResultDTO.FileResults holds these.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadFileResultDTO : Value
   {
      [DataMember(Name = "fileItemId", Order = 1)]
      public string FileItemId { get; set; }
      [DataMember(Name = "fileItemStateId", Order = 2)]
      public string FileItemStateId { get; set; }
      /// <summary>
      /// Null when the member is absent.
      /// </summary>
      [DataMember(Name = "failureStatus", Order = 3)]
      public StatusDTO FailureStatus { get; set; }
   }
}
