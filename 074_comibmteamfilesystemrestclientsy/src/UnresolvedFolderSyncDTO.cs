/*
 * Groups, under one path and an int Id, the conflicts and local changes that are still unresolved.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class UnresolvedFolderSyncDTO : com.ibm.team.repository.dtos.Value
    {
        /// <summary>
        /// Both arrays are null when their keys are absent, and an entry may have conflicts without
        /// local changes or the reverse.
        /// </summary>
        [DataMember(Name = "conflicts", Order = 1)]
        public ConflictSyncDTO[] Conflicts { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }

        [DataMember(Name = "localChanges", Order = 3)]
        public LocalChangeSyncDTO[] LocalChanges { get; set; }

        [DataMember(Name = "path", Order = 4)]
        public string Path { get; set; }
    }
}
