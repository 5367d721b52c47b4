/*
 * Reports per-file outcomes as a data contract, together with shed backups, deleted-content and
 * local-change locations held as plain strings, and a cancelled flag.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadFileOperationResultDTO : Value
   {
      [DataMember(Name = "fileResults", Order = 1)]
      public LoadFileResultDTO[] FileResults { get; set; }
      [DataMember(Name = "backedUpToShed", Order = 2)]
      public com.ibm.team.filesystem.rest.client.changeset.BackupInShedDTO[] BackedUpToShed { get; set; }
      [DataMember(Name = "deletedContentLocations", Order = 3)]
      public string[] DeletedContentLocations { get; set; }
      [DataMember(Name = "localChangeLocations", Order = 4)]
      public string[] LocalChangeLocations { get; set; }
      /// <summary>
      /// Reads false when absent, so a missing member means not cancelled.
      /// </summary>
      [DataMember(Name = "cancelled", Order = 5)]
      public bool Cancelled { get; set; }
   }
}
