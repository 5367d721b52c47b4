/*
 * Pairs a path with its load location as a data contract; LoadEvaluationDTO.NewSharesToLoad holds
 * these.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class ShareToLoadDTO : Value
   {
      [DataMember(Name = "path", Order = 1)]
      public com.ibm.team.filesystem.rest.client.core.PathDTO Path { get; set; }
      [DataMember(Name = "loadLocation", Order = 2)]
      public LoadLocationDTO LoadLocation { get; set; }
   }
}
