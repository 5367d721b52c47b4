/*
 * Describes one overlap as a data contract: a load location and path plus the shares and items
 * overlapped; LoadEvaluationDTO.OverlappingLoadRequests holds these.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadOverlapDTO : Value
   {
      [DataMember(Name = "loadLocation", Order = 1)]
      public LoadLocationDTO LoadLocation { get; set; }
      [DataMember(Name = "path", Order = 2)]
      public PathDTO Path { get; set; }
      [DataMember(Name = "overlappingShares", Order = 3)]
      public ShareDTO[] OverlappingShares { get; set; }
      /// <summary>
      /// Each element is an OverlappedItemDTO pairing a versionable handle with a path.
      /// </summary>
      [DataMember(Name = "overlappingItems", Order = 4)]
      public OverlappedItemDTO[] OverlappingItems { get; set; }
   }
}
