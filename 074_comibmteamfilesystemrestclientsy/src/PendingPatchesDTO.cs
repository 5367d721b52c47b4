/*
 * Lists pending patches, each shaped as a ChangeSetSyncDTO, so patches carry the same fields as
 * ordinary change sets.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class PendingPatchesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "patches", Order = 1)]
        public ChangeSetSyncDTO[] Patches { get; set; }
    }
}
