/*
 * Holds two ShareableDTO lists as a data contract, inaccessibleForUpdate and siblingSharesToAdd,
 * told apart only by wire key; UnLoadResultDTO.UpdateDilemma carries one.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
   public class UpdateDilemmaDTO : Value
   {
      [DataMember(Name = "inaccessibleForUpdate", Order = 1)]
      public ShareableDTO[] InaccessibleForUpdate { get; set; }
      [DataMember(Name = "siblingSharesToAdd", Order = 2)]
      public ShareableDTO[] SiblingSharesToAdd { get; set; }
   }
}
