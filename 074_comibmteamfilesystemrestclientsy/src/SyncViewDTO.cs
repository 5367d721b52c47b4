/*
 * Root of a sync view: an int Id plus an array of WorkspaceSyncDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncViewDTO : com.ibm.team.repository.dtos.Value
    {

        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }

        /// <summary>
        /// Null when the workspaces key is absent, so iterate only after a null check.
        /// </summary>
        [DataMember(Name = "workspaces", Order = 2)]
        public WorkspaceSyncDTO[] Workspaces { get; set; }
    }
}
