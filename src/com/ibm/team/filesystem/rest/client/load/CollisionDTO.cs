/*
 * Describes one collision as a data contract: the colliding path, a detail string, the load
 * locations involved and two flags; LoadEvaluationDTO.Collisions holds these.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class CollisionDTO : Value
   {
      [DataMember(Name = "path", Order = 1)]
      public com.ibm.team.filesystem.rest.client.core.PathDTO Path { get; set; }
      [DataMember(Name = "detail", Order = 2)]
      public string Detail { get; set; }
      [DataMember(Name = "loadLocations", Order = 3)]
      public LoadLocationDTO[] LoadLocations { get; set; }
      /// <summary>
      /// The two flags are independent of each other, and each reads false when absent.
      /// </summary>
      [DataMember(Name = "collidedWithExistingContent", Order = 4)]
      public bool CollidedWithExistingContent { get; set; }
      [DataMember(Name = "collidedWithExistingShare", Order = 5)]
      public bool CollidedWithExistingShare { get; set; }
   }
}
