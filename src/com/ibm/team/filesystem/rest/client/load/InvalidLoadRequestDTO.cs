/*
 * Pairs a load location with an array of reason strings as a data contract; LoadEvaluationDTO uses
 * it for both InvalidLoadRequests and InvalidLoadLocations.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class InvalidLoadRequestDTO : Value
   {
      [DataMember(Name = "loadLocation", Order = 1)]
      public LoadLocationDTO LoadLocation { get; set; }
      [DataMember(Name = "reason", Order = 2)]
      public string[] Reason { get; set; }
   }
}
