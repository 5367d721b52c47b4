/*
 * Lists shed backups and shareables with deleted content as a data contract; LoadResultDTO,
 * SandboxLoadRulesResultDTO and UnLoadResultDTO each carry one, and each list is null when absent.
 */
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
   public class SandboxUpdateDilemmaDTO : Value
   {
      [DataMember(Name = "backedUpToShed", Order = 1)]
      public BackupInShedDTO[] BackedUpToShed { get; set; }
      [DataMember(Name = "deletedContentShareables", Order = 2)]
      public ShareableDTO[] DeletedContentShareables { get; set; }
   }
}
